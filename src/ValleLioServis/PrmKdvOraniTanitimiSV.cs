/*
 * Serves the KDV rate definitions through the same pattern: each call checks the request and then
 * forwards it to a new KdvOraniTanitimiCI. Records are keyed by Kodu alone within the institution,
 * so no firm or year takes part. Single-record calls wrap the result in a fresh
 * PrmKdvOraniTanitimiType.
 */
using ValleLio.Lib.CInterface;
using ValleLio.WS.CIslem;
using System.Data;

namespace ValleLio.WS.ValleLioServis
{
    public class PrmKdvOraniTanitimiSV : IPrmKdvOraniTanitimiSV
    {
        /// <summary>
        /// Unlike the account plan save, this returns only a success flag from the business layer.
        /// </summary>
        public bool KayitYaz(PrmKdvOraniTanitimiType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            return (new KdvOraniTanitimiCI()).KayitYaz(gType.KdvOraniTanitimi, gType.Istek.KullaniciId, gType.Istek.SistemTarih, gType.Istek.KurumKod);
        }

        public PrmKdvOraniTanitimiType KayitOku(PrmKdvOraniTanitimiType gType)
        {
            PrmKdvOraniTanitimiType result = new PrmKdvOraniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            // Kodu and the institution code are enough to find one rate record.
            result.KdvOraniTanitimi = (new KdvOraniTanitimiCI()).KayitOku(gType.KdvOraniTanitimi.Kodu, gType.Istek.KurumKod);
            return result;
        }

        public PrmKdvOraniTanitimiType OncekiKayit(PrmKdvOraniTanitimiType gType)
        {
            PrmKdvOraniTanitimiType result = new PrmKdvOraniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            // The whole current record is passed as the navigation anchor, so the business layer
            // picks which of its fields decide the previous record; SonrakiKayit uses it the same
            // way.
            result.KdvOraniTanitimi = (new KdvOraniTanitimiCI()).Onceki_Kayit(gType.KdvOraniTanitimi, gType.Istek.KurumKod);
            return result;
        }

        public PrmKdvOraniTanitimiType SonrakiKayit(PrmKdvOraniTanitimiType gType)
        {
            PrmKdvOraniTanitimiType result = new PrmKdvOraniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            result.KdvOraniTanitimi = (new KdvOraniTanitimiCI()).Sonraki_Kayit(gType.KdvOraniTanitimi, gType.Istek.KurumKod);
            return result;
        }

        public PrmKdvOraniTanitimiType SonKayit(PrmKdvOraniTanitimiType gType)
        {
            PrmKdvOraniTanitimiType result = new PrmKdvOraniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            // First and last records depend only on the institution code; IlkKayit below mirrors
            // this call.
            result.KdvOraniTanitimi = (new KdvOraniTanitimiCI()).Son_Kayit(gType.Istek.KurumKod);
            return result;
        }

        public PrmKdvOraniTanitimiType IlkKayit(PrmKdvOraniTanitimiType gType)
        {
            PrmKdvOraniTanitimiType result = new PrmKdvOraniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            result.KdvOraniTanitimi = (new KdvOraniTanitimiCI()).Ilk_Kayit(gType.Istek.KurumKod);
            return result;
        }

        public DataTable Liste(PrmKdvOraniTanitimiType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            return (new KdvOraniTanitimiCI()).Liste(gType.Istek.KurumKod);
        }
        public PrmKdvOraniTanitimiType Kayit_Sil(PrmKdvOraniTanitimiType gType)
        {
            PrmKdvOraniTanitimiType result = new PrmKdvOraniTanitimiType();
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            // The cancel result is returned inside KdvOraniTanitimi, so the caller receives the
            // record state as the business layer leaves it.
            result.KdvOraniTanitimi = (new KdvOraniTanitimiCI()).Kayit_Iptal(gType.KdvOraniTanitimi.Kodu, gType.Istek.KurumKod);
            return result;
        }

        public bool YoneticiKdvOranlariAktar(PrmKdvOraniTanitimiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            // Copies rates using only the request's user, date and institution code, and returns
            // the business layer's flag.
            return (new KdvOraniTanitimiCI()).YoneticiKdvOranlariOkuAktar(pType.Istek.KullaniciId, pType.Istek.SistemTarih, pType.Istek.KurumKod);
        }
    }
}
