/*
 * Defines the SERVISSQL table with a TARIH column defaulting to SYSDATE, a SQL text column of up
 * to 1000 characters and BITISTARIH, plus foreign keys from IlkKayitKullaniciId and
 * SonKayitKullaniciId to SERVISKULLANICI.ID.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    public class VtServisSql : IVtObje
    {
        public VtObje LinaVtObje()
        {
            var vtt = new VtTable
            {
                ObjeAd = "SERVISSQL",
            };

            // None of these three columns sets NotNull; only TARIH supplies a value when an insert
            // omits it.
            vtt.Kolonlar.Add(new VtKolonDate() { ColumnName = "TARIH", Default = "SYSDATE" });
            vtt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "SQL", Size = 1000 });
            vtt.Kolonlar.Add(new VtKolonDate() { ColumnName = "BITISTARIH" });

            var kisitlama1 = new VtKisitlamaForeignKey()
            {
                Sira = 1,
                TabloKolon = vtt.IlkKayitKullaniciId,
                RefTablo = "SERVISKULLANICI",
                RefKolon = "ID"
            };
            vtt.Kisitlamalar.Add(kisitlama1);

            var kisitlama2 = new VtKisitlamaForeignKey()
            {
                Sira = 2,
                TabloKolon = vtt.SonKayitKullaniciId,
                RefTablo = "SERVISKULLANICI",
                RefKolon = "ID"
            };
            vtt.Kisitlamalar.Add(kisitlama2);
            return vtt;
        }
    }
}
