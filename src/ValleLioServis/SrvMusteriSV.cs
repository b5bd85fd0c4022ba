/*
 * Offers customer services that check the request and then hand the work to a new MusteriCI for
 * each call.
 */
using ValleLio.Lib.CInterface;
using ValleLio.WS.CIslem;
using ValleLio.WS.CRapor;
using System.ServiceModel;

namespace ValleLio.WS.ValleLioServis
{
    public class SrvMusteriSV : ISrvMusteriSV
    {
        public System.Data.DataTable MusteriHesapHareketleri(MusteriType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            return (new MusteriCI()).MusteriHesapHareketleri(gType.Musteri, gType.Istek.KurumKod);
        }

        public string OdemeNumarasiUret(MusteriType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            // The payment number is built from MusteriListesi only; no institution code is passed.
            return (new MusteriCI()).OdemeNumarasiUret(gType.MusteriListesi);
        }

    }
}
