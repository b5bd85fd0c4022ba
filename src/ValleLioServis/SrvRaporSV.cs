/*
 * Returns user log reports as DataSets, checking the request before RaporCI runs each query for
 * the institution.
 */
using ValleLio.Lib.CInterface;
using ValleLio.WS.CIslem;
using ValleLio.WS.CRapor;
using System.Data;
using System.ServiceModel;

namespace ValleLio.WS.ValleLioServis
{
    public class SrvRaporSV : ISrvRaporSV
    {
        public DataSet KullaniciLog(RaporType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            return (new RaporCI()).KullaniciLog(gType.Rapor, gType.Istek.KurumKod);
        }

        public DataSet KullaniciLogHareket(RaporType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            return (new RaporCI()).KullaniciLogHareket(gType.Rapor, gType.Istek.KurumKod);
        }
    }
}
