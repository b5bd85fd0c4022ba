using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.Xml;
using ValleLio.WS.ValleLioServis;

namespace ValleLio.WS.Host
{
    /// <summary>
    /// Servisleri IIS yerine kendisi barındırır: ValleLioServis'teki her sınıf için bir ServiceHost,
    /// http://127.0.0.1:ServisPort/SinifAdi.svc adresinde BasicHttpBinding ile açılır.
    /// </summary>
    public static class Program
    {
        public static List<ServiceHost> ServisleriAc()
        {
            var port = ConfigurationManager.AppSettings["ServisPort"];
            var hostlar = new List<ServiceHost>();
            foreach (var tip in typeof(SrvGenelSV).Assembly.GetTypes().Where(t => t.IsPublic && t.Namespace == typeof(SrvGenelSV).Namespace).OrderBy(t => t.Name))
            {
                var adres = new Uri($"http://127.0.0.1:{port}/{tip.Name}.svc");
                var host = new ServiceHost(tip, adres);
                var binding = new BasicHttpBinding
                {
                    MaxReceivedMessageSize = int.MaxValue,
                    MaxBufferSize = int.MaxValue,
                    MaxBufferPoolSize = int.MaxValue,
                    ReaderQuotas = XmlDictionaryReaderQuotas.Max
                };
                host.AddServiceEndpoint(tip.GetInterfaces().Single(i => i.IsDefined(typeof(ServiceContractAttribute), false)), binding, "");
                host.Description.Behaviors.Add(new ServiceMetadataBehavior { HttpGetEnabled = true, HttpGetUrl = adres });
                host.Open();
                hostlar.Add(host);
            }
            return hostlar;
        }

        public static void Main()
        {
            foreach (var host in ServisleriAc())
            {
                Console.WriteLine(host.BaseAddresses[0]);
            }
            new ManualResetEvent(false).WaitOne();
        }
    }
}
