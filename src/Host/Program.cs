using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using WsdlBelgesi = System.Web.Services.Description.ServiceDescription;
using System.Xml;
using System.Xml.Schema;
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
            // Under Mono each open host holds pool threads while it listens; without these a request waits for new ones.
            ThreadPool.SetMinThreads(100, 100);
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
                // The code words its refusals for the user (IstekKontrol, link, MAC): the client reads them from the fault.
                host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
                host.Open();
                DataSetSemasiniAdlandir(host, adres);
                hostlar.Add(host);
            }
            return hostlar;
        }

        /// <summary>
        /// Mono's ?wsdl page indexes the schemas by namespace and fails on the one without a namespace that a
        /// DataSet result brings: that schema gets "" and the imports of it their location.
        /// </summary>
        static void DataSetSemasiniAdlandir(ServiceHost host, Uri adres)
        {
            var bolumler = host.Extensions.Find<ServiceMetadataExtension>().Metadata.MetadataSections.Select(b => b.Metadata).ToList();
            var semalar = bolumler.OfType<XmlSchema>().ToList();
            var bos = semalar.FindIndex(s => s.TargetNamespace == null);
            if (bos < 0)
            {
                return;
            }
            semalar[bos].TargetNamespace = "";
            foreach (var import in bolumler.OfType<WsdlBelgesi>().SelectMany(w => w.Types.Schemas.Cast<XmlSchema>()).Concat(semalar)
                         .SelectMany(s => s.Includes.OfType<XmlSchemaImport>()).Where(i => i.Namespace == null))
            {
                import.SchemaLocation = adres + "?xsd=xsd" + bos;
            }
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
