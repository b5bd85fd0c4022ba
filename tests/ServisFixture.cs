using System;
using System.Configuration;
using System.IO;
using System.ServiceModel;
using System.Threading;
using System.Xml;
using ValleLio.Lib.CIstek;
using ValleLio.WS.CVt;
using Xunit;

namespace ValleLio.WS.Tests
{
    /// <summary>
    /// Opens the services as the start does (same host code, this process) and creates the institution's and the
    /// default user's schemas on the stand-in database, behind the licence checks.
    /// </summary>
    public class ServisFixture
    {
        public const string Kurum = "KURUM1";
        static long sayac;
        public ServisFixture()
        {
            Directory.CreateDirectory("update");
            Assert.Equal("", new VtOlustur().GetVtOlustur("") ?? "");
            Assert.Equal("", new VtOlustur().GetVtOlustur(Kurum) ?? "");
            // Mono's ServiceHost.Open leaves a transaction scope of its own as the opening thread's ambient transaction;
            // the start's thread then only waits, so here too the hosts open on a thread that does nothing else.
            var ac = new Thread(() => Host.Program.ServisleriAc());
            ac.Start();
            ac.Join();
        }

        public static T Kanal<T>(string servis)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, ReaderQuotas = XmlDictionaryReaderQuotas.Max };
            var adres = $"http://127.0.0.1:{ConfigurationManager.AppSettings["ServisPort"]}/{servis}.svc";
            return new ChannelFactory<T>(binding, new EndpointAddress(adres)).CreateChannel();
        }

        /// <summary>A request as a client builds it: its fields, then the hash over them and the licence number it holds.</summary>
        public static ServisIstek Istek(long kullaniciId = 1, string kurum = Kurum, string macId = null)
        {
            var istek = new ServisIstek
            {
                KurumKod = kurum,
                KullaniciId = kullaniciId,
                MacId = macId,
                SistemTarih = DateTime.Now.AddTicks(++sayac),
                KurumLisans = ConfigurationManager.AppSettings["LisansNo"]
            };
            istek.GetDestekHashCode();
            return istek;
        }
    }

    [CollectionDefinition("Servis")]
    public class ServisKoleksiyonu : ICollectionFixture<ServisFixture>
    {
    }
}
