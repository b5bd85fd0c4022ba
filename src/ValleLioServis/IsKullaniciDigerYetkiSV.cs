using System.Data;
using ValleLio.Lib.CInterface;
using ValleLio.WS.CIslem;

namespace ValleLio.WS.ValleLioServis
{
    /// <summary>
    /// Servis Ýþ Katmaný kullanýcý diger yetki blok ayarlari Kaydeder
    /// </summary>
    public class IsKullaniciDigerYetkiSV : ValleLio.Lib.CInterface.IKullaniciDigerYetkiSV
    {
        /// <summary>
        /// Kullanýcý Diger Yetkileri Kaydet
        /// </summary>
        /// <param name="pType"></param>
        /// <returns></returns>
        public bool KulFirmaYetkiYaz(KullaniciDigerYetkiType pType)
        {
            // The request is checked before any data-layer call. Its return value is not used, so
            // any rejection has to come from inside IstekKontrol itself. Every method in this
            // class follows the same order.
            ServisIstekIslemCI.IstekKontrol(pType.Istek);

            // Two user ids are passed as separate arguments: DigerYetki.KullaniciID first, then
            // Istek.KullaniciId. Keep them in this order. The system date and institution code
            // always come from the request envelope, never from DigerYetki.
            return new KullaniciDigerYetkiCI().KullaniciFirmaYetkiYaz(pType.KullaniciListe, pType.DigerYetki.Tip,
                pType.DigerYetki.KullaniciID, pType.DigerYetki.TamYetki, pType.Istek.KullaniciId, pType.Istek.SistemTarih, pType.Istek.KurumKod);
        }

        /// <summary>
        /// Kullanici Diger Yetkilerini Okur
        /// </summary>
        /// <param name="pType"></param>
        /// <returns></returns>
        public DataTable KulFirmaYetkiOku(KullaniciDigerYetkiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);

            // The read is keyed by Tip and KullaniciID within the institution. KullaniciListe,
            // which the write uses, is not read here.
            return new KullaniciDigerYetkiCI().KullaniciFirmaYetkiOku(pType.DigerYetki.Tip,pType.DigerYetki.KullaniciID, pType.Istek.KurumKod);
        }

        /// <summary>
        /// Aktif Kullanicilari Oku
        /// </summary>
        /// <param name="pType"></param>
        /// <returns></returns>
        public DataTable KullanicilariOku(KullaniciDigerYetkiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);

            // Only Istek.KurumKod is used, so pType.DigerYetki is never read here and may be null.
            // FirmaOku below works the same way.
            return new KullaniciDigerYetkiCI().KullanicilariOku(pType.Istek.KurumKod);
        }

        /// <summary>
        /// Muhasebe Yetkisi Olan Firmalar Kullanýcý Ýþlemlerinde Liste Ýçin
        /// </summary>
        /// <param name="pType"></param>
        /// <returns></returns>
        public DataTable FirmaOku(KullaniciDigerYetkiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);

            return new KullaniciDigerYetkiCI().FirmaOku(pType.Istek.KurumKod);
        }

        /// <summary>
        /// Data Aktarmak Ýçin Yapýlan Methotlar
        /// </summary>
        /// <returns></returns>
        public DataSet DataAktar(KullaniciDigerYetkiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);

            // IslemYili selects the data year. DataAktar returns a whole DataSet, while TabloAktar
            // returns the single table named by TabloAdi.
            return new KullaniciDigerYetkiCI().DataAktar(pType.DigerYetki.IslemYili,pType.Istek.KullaniciId, pType.Istek.KurumKod);
        }

        /// <summary>
        /// Data Aktarmak Ýçin Yapýlan Methotlar
        /// </summary>
        /// <returns></returns>
        public DataTable TabloAktar(KullaniciDigerYetkiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);

            return new KullaniciDigerYetkiCI().TabloAktar(pType.DigerYetki.IslemYili, pType.DigerYetki.TabloAdi, pType.Istek.KullaniciId, pType.Istek.KurumKod);
        }

        /// <summary>
        /// Data Aktarmak Ýçin Yapýlan Methotlar
        /// </summary>
        /// <returns></returns>
        public DataTable TabloIsimleriAktar(KullaniciDigerYetkiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);

            return new KullaniciDigerYetkiCI().TabloIsimleriAktar(pType.DigerYetki.IslemYili, pType.Istek.KullaniciId, pType.Istek.KurumKod);
        }
    }
}
