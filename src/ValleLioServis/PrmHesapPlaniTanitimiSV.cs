/*
 * Exposes the account plan operations as service calls that each check the request and then
 * delegate to a business object. Every method first passes the request block to
 * ServisIstekIslemCI.IstekKontrol and only then builds a new HesapPlaniTanitimiCI (or
 * FirmaTanitimiCI or KdvOraniTanitimiCI) for that one call, so no state is kept between calls. The
 * request's KurumKod is passed to every business call, and writes also pass KullaniciId and
 * SistemTarih. Single-record reads return a new PrmHesapPlaniTanitimiType in which only
 * HesapTanitimi is set, so nothing else from the input is echoed back.
 */
using ValleLio.Lib.CInterface;
using ValleLio.WS.CIslem;
using System.Data;
using System.ServiceModel;

namespace ValleLio.WS.ValleLioServis
{
    /// <summary>
    /// Each method reads its arguments straight from the nested parameter objects, so a null Istek,
    /// HesapTanitimi or FirmaTanitimi in the input ends in a NullReferenceException rather than a
    /// result.
    /// </summary>
    public class PrmHesapPlaniTanitimiSV : IPrmHesapPlaniTanitimiSV
    {
        /// <summary>
        /// The whole HesapTanitimi object is saved, and the audit values come from the request
        /// rather than from the record; the long that the business layer returns is passed on
        /// unchanged.
        /// </summary>
        public long KayitYaz(PrmHesapPlaniTanitimiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            return (new HesapPlaniTanitimiCI()).KayitYaz(pType.HesapTanitimi, pType.Istek.KullaniciId, pType.Istek.SistemTarih, pType.Istek.KurumKod);
        }

        /// <summary>
        /// The lookup key is firm, fiscal year, account code and MuhasebeBeyanSekli, so two records
        /// with the same code but a different MuhasebeBeyanSekli are read separately.
        /// </summary>
        public PrmHesapPlaniTanitimiType KayitOku(PrmHesapPlaniTanitimiType pType)
        {
            PrmHesapPlaniTanitimiType result = new PrmHesapPlaniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            result.HesapTanitimi = (new HesapPlaniTanitimiCI()).KayitOku(pType.HesapTanitimi.FirmaId,
                                                                         pType.HesapTanitimi.IslemYili,
                                                                         pType.HesapTanitimi.HesapKodu,
                                                                         pType.HesapTanitimi.MuhasebeBeyanSekli,
                                                                         pType.Istek.KurumKod);
            return result;
        }

        /// <summary>
        /// Takes the same four-part key as KayitOku but calls a different business method, so the
        /// two can return different data for the same input.
        /// </summary>
        public PrmHesapPlaniTanitimiType HesapPlaniKayitOku(PrmHesapPlaniTanitimiType pType)
        {
            PrmHesapPlaniTanitimiType result = new PrmHesapPlaniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            result.HesapTanitimi = (new HesapPlaniTanitimiCI()).HesapPlaniKayitOku(pType.HesapTanitimi.FirmaId,
                                                                         pType.HesapTanitimi.IslemYili,
                                                                         pType.HesapTanitimi.HesapKodu,
                                                                         pType.HesapTanitimi.MuhasebeBeyanSekli,
                                                                         pType.Istek.KurumKod);
            return result;


        }

        /// <summary>
        /// Looks up by HesapFormat instead of HesapKodu, and MuhasebeBeyanSekli plays no part in
        /// the key here.
        /// </summary>
        public PrmHesapPlaniTanitimiType KayitOku_HesapFormat(PrmHesapPlaniTanitimiType pType)
        {
            PrmHesapPlaniTanitimiType result = new PrmHesapPlaniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            result.HesapTanitimi = (new HesapPlaniTanitimiCI()).KayitOku_HesapFormat(pType.HesapTanitimi.FirmaId,
                                                                                    pType.HesapTanitimi.IslemYili,
                                                                                    pType.HesapTanitimi.HesapFormat,
                                                                                    pType.Istek.KurumKod);
            return result;
        }

        /// <summary>
        /// Only the record Id and the institution code are used; every other field of HesapTanitimi
        /// is ignored.
        /// </summary>
        public PrmHesapPlaniTanitimiType IdOku(PrmHesapPlaniTanitimiType pType)
        {
            PrmHesapPlaniTanitimiType result = new PrmHesapPlaniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            result.HesapTanitimi = (new HesapPlaniTanitimiCI()).IdOku(pType.HesapTanitimi.Id,
                                                                    pType.Istek.KurumKod);
            return result;
        }

        /// <summary>
        /// Navigation is relative to the HesapKodu the caller is on, within the same firm, year and
        /// MuhasebeBeyanSekli; SonrakiKayit below uses the same key to step forward.
        /// </summary>
        public PrmHesapPlaniTanitimiType OncekiKayit(PrmHesapPlaniTanitimiType pType)
        {
            PrmHesapPlaniTanitimiType result = new PrmHesapPlaniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            result.HesapTanitimi = (new HesapPlaniTanitimiCI()).Onceki_Kayit(pType.HesapTanitimi.FirmaId,
                                                                            pType.HesapTanitimi.IslemYili,
                                                                            pType.HesapTanitimi.HesapKodu,
                                                                            pType.HesapTanitimi.MuhasebeBeyanSekli,
                                                                            pType.Istek.KurumKod);
            return result;
        }

        public PrmHesapPlaniTanitimiType SonrakiKayit(PrmHesapPlaniTanitimiType pType)
        {
            PrmHesapPlaniTanitimiType result = new PrmHesapPlaniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            result.HesapTanitimi = (new HesapPlaniTanitimiCI()).Sonraki_Kayit(pType.HesapTanitimi.FirmaId,
                                                                             pType.HesapTanitimi.IslemYili,
                                                                             pType.HesapTanitimi.HesapKodu,
                                                                             pType.HesapTanitimi.MuhasebeBeyanSekli,
                                                                             pType.Istek.KurumKod);
            return result;
        }

        /// <summary>
        /// The first and last lookups need no account code because they start from an end of the
        /// firm/year/MuhasebeBeyanSekli set; SonKayit below differs only in the business method it
        /// calls.
        /// </summary>
        public PrmHesapPlaniTanitimiType IlkKayit(PrmHesapPlaniTanitimiType pType)
        {
            PrmHesapPlaniTanitimiType result = new PrmHesapPlaniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            result.HesapTanitimi = (new HesapPlaniTanitimiCI()).Ilk_Kayit(pType.HesapTanitimi.FirmaId,
                                                                         pType.HesapTanitimi.IslemYili,
                                                                         pType.HesapTanitimi.MuhasebeBeyanSekli,
                                                                         pType.Istek.KurumKod);
            return result;
        }

        public PrmHesapPlaniTanitimiType SonKayit(PrmHesapPlaniTanitimiType pType)
        {
            PrmHesapPlaniTanitimiType result = new PrmHesapPlaniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(pType.Istek);

            result.HesapTanitimi = (new HesapPlaniTanitimiCI()).Son_Kayit(pType.HesapTanitimi.FirmaId,
                                                                           pType.HesapTanitimi.IslemYili,
                                                                           pType.HesapTanitimi.MuhasebeBeyanSekli,
                                                                           pType.Istek.KurumKod);
            return result;
        }

        /// <summary>
        /// The whole HesapTanitimi is handed over as the search criteria, so which of its fields
        /// take part in the lookup is decided by KodaGoreOku.
        /// </summary>
        public PrmHesapPlaniTanitimiType KodaGoreOku(PrmHesapPlaniTanitimiType pType)
        {
            PrmHesapPlaniTanitimiType result = new PrmHesapPlaniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(pType.Istek);


            result.HesapTanitimi = (new HesapPlaniTanitimiCI()).KodaGoreOku(pType.HesapTanitimi,
                                                                           pType.Istek.KurumKod);
            return result;
        }

        /// <summary>
        /// Returns a DataSet rather than a single record, filtered by whatever criteria are set on
        /// HesapTanitimi.
        /// </summary>
        public DataSet Liste(PrmHesapPlaniTanitimiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            return (new HesapPlaniTanitimiCI()).Liste(pType.HesapTanitimi, pType.Istek.KurumKod);
        }

        /// <summary>
        /// Only firm and fiscal year narrow the active list; MuhasebeBeyanSekli is not passed.
        /// </summary>
        public DataTable AktifHesapPlaniListesi(PrmHesapPlaniTanitimiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            return (new HesapPlaniTanitimiCI()).AktifHesapPlaniListesi(pType.HesapTanitimi.FirmaId, pType.HesapTanitimi.IslemYili, pType.Istek.KurumKod);

        }

        /// <summary>
        /// Filters by firm, year and MuhasebeBeyanSekli and returns the table as the business layer
        /// builds it.
        /// </summary>
        public DataTable DinakimMuavinListe(PrmHesapPlaniTanitimiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            return (new HesapPlaniTanitimiCI()).DinakimMuavinListe(pType.HesapTanitimi.FirmaId,
                                                                  pType.HesapTanitimi.IslemYili,
                                                                  pType.HesapTanitimi.MuhasebeBeyanSekli,
                                                                  pType.Istek.KurumKod);
        }
        /// <summary>
        /// The accounts to delete come from HesapPlaniListe, and MuhasebeBeyanSekli is read from
        /// FirmaTanitimi, not from HesapTanitimi, so a caller has to fill FirmaTanitimi for this
        /// call.
        /// </summary>
        public bool CokluHesapPlaniSilme(PrmHesapPlaniTanitimiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            return (new HesapPlaniTanitimiCI()).CokluHesapPlaniSilme(pType.HesapPlaniListe,
                                                                    pType.FirmaTanitimi.MuhasebeBeyanSekli,
                                                                    pType.Istek.KurumKod);
        }

        /// <summary>
        /// This method takes the KDV parameter type rather than the account plan type, and only the
        /// institution code reaches the active-rate query.
        /// </summary>
        public DataTable KdvOraniListesi(PrmKdvOraniTanitimiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            return (new KdvOraniTanitimiCI()).AktifKdvListesi(pType.Istek.KurumKod);
        }

        /// <summary>
        /// The cancel key is firm, year, record Id and MuhasebeBeyanSekli, and the record that the
        /// business layer returns is sent back in HesapTanitimi.
        /// </summary>
        public PrmHesapPlaniTanitimiType KayitIptal(PrmHesapPlaniTanitimiType pType)
        {
            PrmHesapPlaniTanitimiType result = new PrmHesapPlaniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            result.HesapTanitimi = (new HesapPlaniTanitimiCI()).Kayit_Iptal(pType.HesapTanitimi.FirmaId,
                                                                               pType.HesapTanitimi.IslemYili,
                                                                               pType.HesapTanitimi.Id,
                                                                                pType.HesapTanitimi.MuhasebeBeyanSekli,
                                                                               pType.Istek.KurumKod);
            return result;
        }

        /// <summary>
        /// Compares the source firm/year (AktarilacakFirmaId, AktarilacakIslemYili) with the target
        /// firm/year (YeniFirmaId, YeniFirmaIslemYili), all taken from FirmaTanitimi, and returns
        /// the table from FirmadanFarkliHesapKodlariniGetir.
        /// </summary>
        public DataTable FirmadanFarkliHesapKodlariniGetir(PrmHesapPlaniTanitimiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            return (new HesapPlaniTanitimiCI()).FirmadanFarkliHesapKodlariniGetir(pType.FirmaTanitimi.AktarilacakFirmaId,
                                                                                  pType.FirmaTanitimi.AktarilacakIslemYili,
                                                                                  pType.FirmaTanitimi.YeniFirmaId,
                                                                                  pType.FirmaTanitimi.YeniFirmaIslemYili,
                                                                                  pType.Istek.KurumKod);
        }

        /// <summary>
        /// Saves the rows in HesapPlaniListe, usually the ones chosen from the comparison above,
        /// and stamps them with the request's user and system date.
        /// </summary>
        public bool FirmadanFarkliHesapKodlariKayit(PrmHesapPlaniTanitimiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            return (new HesapPlaniTanitimiCI()).FirmadanFarkliHesapKodlariKayit(pType.HesapPlaniListe,
                                                                                  pType.Istek.KullaniciId,
                                                                                  pType.Istek.SistemTarih,
                                                                                  pType.Istek.KurumKod);
        }

        /// <summary>
        /// Delegates to FirmaTanitimiCI rather than to the account plan logic, passing
        /// MuhasebeBeyanSekli and IslemYili from HesapTanitimi.
        /// </summary>
        public DataTable MuhasebeBeyanSekli_FirmaListesi(PrmHesapPlaniTanitimiType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            return (new FirmaTanitimiCI()).MuhasebeBeyanSekli_FirmaListesi(gType.HesapTanitimi.MuhasebeBeyanSekli,
                                                                          gType.HesapTanitimi.IslemYili,
                                                                          gType.Istek.KurumKod);
        }

        /// <summary>
        /// Firm and fiscal year are the only filters, and the table comes back unchanged.
        /// </summary>
        public DataTable HesapPlaniListesi(PrmHesapPlaniTanitimiType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            return (new HesapPlaniTanitimiCI()).HesapPlaniListesi(gType.HesapTanitimi.FirmaId,
                                                                         gType.HesapTanitimi.IslemYili,
                                                                         gType.Istek.KurumKod);
        }
    }
}
