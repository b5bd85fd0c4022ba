using ValleLio.Lib.CIstek;
using System.Collections.Generic;

namespace ValleLio.WS.CIslem
{
    public static class CommonCI
    {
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
