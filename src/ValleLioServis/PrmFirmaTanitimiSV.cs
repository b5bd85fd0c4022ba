/*
 * Exposes firm definition records over WCF: saving, reading by key, stepping to the first,
 * previous, next and last record, active and full lists, cancellation, and creating or removing a
 * chart of accounts. Every method first passes the caller's Istek to
 * ServisIstekIslemCI.IstekKontrol. Only then does it create a new worker object and return that
 * worker's result unchanged. The worker is FirmaTanitimiCI, except for two methods that use
 * HesapPlaniTanitimiCI and OfisYonetimiCI. Istek.KurumKod goes to every worker call, and the write
 * paths also pass Istek.KullaniciId and Istek.SistemTarih.
 */
using ValleLio.Lib.CInterface;
using ValleLio.WS.CIslem;
using System.Data;
using System.ServiceModel;

namespace ValleLio.WS.ValleLioServis
{
    /// <summary>
    /// ServiceBehavior with no arguments keeps WCF's default instancing, unlike the single shared
    /// instance SrvGenelSV declares; the class has no fields, so the choice does not change
    /// results.
    /// </summary>
    [ServiceBehavior]
    public class PrmFirmaTanitimiSV : IPrmFirmaTanitimiSV
    {
        public string KayitYaz(PrmFirmaTanitimiType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            // The string the worker returns for the saved record is passed straight back to the
            // client.
            var id = new FirmaTanitimiCI().KayitYaz(gType.FirmaTanitimi,gType.Istek.KullaniciId, gType.Istek.SistemTarih, gType.Istek.KurumKod);

            return id;
        }

        public PrmFirmaTanitimiType KayitOku(PrmFirmaTanitimiType gType)
        {
            // The reply is a fresh object in which only FirmaTanitimi is filled, so the caller's
            // Istek is not echoed back; the navigation methods below build their replies the same
            // way.
            var donus = new PrmFirmaTanitimiType();
            //Yetki Kontrol
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            // The record is found by Id, IslemYili and Kodu together; no other field of the
            // incoming FirmaTanitimi is read here.
            donus.FirmaTanitimi = new FirmaTanitimiCI().KayitOku(gType.FirmaTanitimi.Id,
                gType.FirmaTanitimi.IslemYili, gType.FirmaTanitimi.Kodu, gType.Istek.KurumKod);

            return donus;
        }

        public PrmFirmaTanitimiType OncekiKayit(PrmFirmaTanitimiType gType)
        {
            var donus = new PrmFirmaTanitimiType();
            //Yetki Kontrol
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            // The whole current FirmaTanitimi goes to the worker as the starting position;
            // SonrakiKayit, SonKayit and IlkKayit follow the same shape with their own worker
            // methods.
            donus.FirmaTanitimi = new FirmaTanitimiCI().Onceki_Kayit(gType.FirmaTanitimi, gType.Istek.KurumKod);

            return donus;
        }

        public PrmFirmaTanitimiType SonrakiKayit(PrmFirmaTanitimiType gType)
        {
            var donus = new PrmFirmaTanitimiType();
            //Yetki Kontrol
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            donus.FirmaTanitimi = new FirmaTanitimiCI().Sonraki_Kayit(gType.FirmaTanitimi, gType.Istek.KurumKod);

            return donus;
        }


        public PrmFirmaTanitimiType SonKayit(PrmFirmaTanitimiType gType)
        {
            var donus = new PrmFirmaTanitimiType();
            //Yetki Kontrol
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            donus.FirmaTanitimi = new FirmaTanitimiCI().Son_Kayit(gType.FirmaTanitimi, gType.Istek.KurumKod);

            return donus;
        }

        public PrmFirmaTanitimiType IlkKayit(PrmFirmaTanitimiType gType)
        {
            var donus = new PrmFirmaTanitimiType();
            //Yetki Kontrol
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            donus.FirmaTanitimi = new FirmaTanitimiCI().Ilk_Kayit(gType.FirmaTanitimi,  gType.Istek.KurumKod);

            return donus;
        }


        public DataTable AktifListe(PrmFirmaTanitimiType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            // AktifListe and TumListe pass identical arguments (name filter, selected firm,
            // full-authority flag and calling user) and differ only in which worker list they
            // call.
            var kayit = new FirmaTanitimiCI().AktifListe(gType.FirmaTanitimi.Adi, gType.FirmaTanitimi.SeciliFirmaID,
                gType.FirmaTanitimi.FirmaListesindeTamYetkili, gType.Istek.KullaniciId, gType.Istek.KurumKod);


            return kayit;
        }

        public DataTable TumListe(PrmFirmaTanitimiType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            var kayit = new FirmaTanitimiCI().TumListe(gType.FirmaTanitimi.Adi,
                gType.FirmaTanitimi.SeciliFirmaID, gType.FirmaTanitimi.FirmaListesindeTamYetkili, gType.Istek.KullaniciId, gType.Istek.KurumKod);


            return kayit;
        }

        public bool KayitIptal(PrmFirmaTanitimiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);

            // Cancellation is keyed by Id alone, while HesapPlani_KayitIptal below also needs
            // IslemYili and Kodu.
            var donus = new FirmaTanitimiCI().Iptal(pType.FirmaTanitimi.Id, pType.Istek.KurumKod);


            return donus;
        }

        public DataSet HesapPlaniListesi(PrmHesapPlaniTanitimiType pType)
        {
            //Yetki Kontrol
            ServisIstekIslemCI.IstekKontrol(pType.Istek);


            // This method takes a PrmHesapPlaniTanitimiType rather than a firm type and hands its
            // whole HesapTanitimi to HesapPlaniTanitimiCI.Liste.
            var kayit = new HesapPlaniTanitimiCI().Liste(pType.HesapTanitimi, pType.Istek.KurumKod);


            return kayit;
        }


        public bool FirmadanHesapPlaniolustur(PrmFirmaTanitimiType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            // Copies from the source firm and year (AktarilacakFirmaId, AktarilacakIslemYili) to
            // the target firm and year (YeniFirmaId, YeniFirmaIslemYili).
            var kayit = new FirmaTanitimiCI().FirmadanHesapPlaniolustur(gType.FirmaTanitimi.AktarilacakFirmaId,
                gType.FirmaTanitimi.AktarilacakIslemYili, gType.FirmaTanitimi.YeniFirmaId,
                gType.FirmaTanitimi.YeniFirmaIslemYili, gType.Istek.KullaniciId, gType.Istek.SistemTarih, gType.Istek.KurumKod);

            return kayit;
        }

        public bool StandartHesapPlaniolustur(PrmFirmaTanitimiType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            // Builds a standard chart for the source firm and year; Tip, Gider7A and Gider7B are
            // forwarded unchanged for the worker to interpret.
            var kayit = new FirmaTanitimiCI().StandartHesapPlaniolustur(gType.FirmaTanitimi.AktarilacakFirmaId,
                gType.FirmaTanitimi.AktarilacakIslemYili, gType.FirmaTanitimi.Tip, gType.FirmaTanitimi.Gider7A, gType.FirmaTanitimi.Gider7B,
                gType.Istek.KullaniciId, gType.Istek.SistemTarih, gType.Istek.KurumKod);

            return kayit;
        }

        public DataTable MuhasebeBeyanSekliListe(PrmFirmaTanitimiType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            var kayit = new FirmaTanitimiCI().MuhasebeBeyanSekli_FirmaListesi(gType.FirmaTanitimi.MuhasebeBeyanSekli, gType.FirmaTanitimi.IslemYili, gType.Istek.KurumKod);

            return kayit;
        }

        public bool HesapPlani_KayitIptal(PrmFirmaTanitimiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);

            var kayit = new FirmaTanitimiCI().HesapPlaniIptal(pType.FirmaTanitimi.Id, pType.FirmaTanitimi.IslemYili, pType.FirmaTanitimi.Kodu, pType.Istek.KurumKod);

            return kayit;
        }


        public DataTable FirmaCariListesi(PrmFirmaTanitimiType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            var kayit = new FirmaTanitimiCI().FirmaCariListesi(gType.FirmaTanitimi.MuhasebeciFirmaID, gType.Istek.KurumKod);

            return kayit;
        }


        /// <summary>
        /// Ofis Yönetimi Mesaj Kontrol
        /// </summary>
        /// <param name="gType"></param>
        /// <returns></returns>
        public string OfisYonetimiMesajKontrol(PrmFirmaTanitimiType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            // Only the caller's user id and institution code are used, and they go to
            // OfisYonetimiCI rather than FirmaTanitimiCI.
            var kayit = new OfisYonetimiCI().OfisYonetimiMesajKontrol(gType.Istek.KullaniciId, gType.Istek.KurumKod);

            return kayit;
        }
    }
}
