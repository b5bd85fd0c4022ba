using ValleLio.Lib.CIstek;
using System.Collections.Generic;

namespace ValleLio.WS.CIslem
{
    public static class CommonCI
    {
        /// <summary>
        /// Each get builds a new LinaConfig and rereads AppSettings, so LisansKodu, ServisAdresleri
        /// and ServisAdresleriRemote reread the configuration on every access.
        /// </summary>
        public static LinaConfig DorlezaConfig
        {
            get
            {
                LinaConfig cDiller = new LinaConfig();
                cDiller.LinaConfigOku();
                return cDiller;
            }
        }
        public static string LisansKodu
        {
            get
            {
                return DorlezaConfig.LisansKodu;
            }
        }
        /// <summary>
        /// The folder of the server's *.WS.dll modules: the web application's bin\ under ASP.NET (which sets the
        /// domain's ".appPath", the value of HttpRuntime.AppDomainAppPath), otherwise the folder the dlls are loaded
        /// from. HttpRuntime is not touched outside ASP.NET: under Mono its first use replaces the domain's
        /// configuration, and AppSettings read empty afterwards.
        /// </summary>
        public static string BinKlasoru
        {
            get
            {
                string appPath = System.AppDomain.CurrentDomain.GetData(".appPath") as string;
                // The ".appPath" value is joined to "bin\\" with no separator added, so it must
                // already end in one.
                return string.IsNullOrEmpty(appPath) ? System.AppDomain.CurrentDomain.BaseDirectory : appPath + "bin\\";
            }
        }
        public static List<ServiceUrl> ServisAdresleri
        {
            get
            {
                return DorlezaConfig.GetServiceUrl(true);
            }
        }
        public static List<ServiceUrl> ServisAdresleriRemote
        {
            get
            {
                return DorlezaConfig.GetServiceUrl(false);
            }
        }
    }
}
