/*
 * Describes the SERVISLINANESNE table. PARENTID, TURID, AD and ACIKLAMA are NotNull, while
 * TURDETAYKOD and SIRANO may be null. Besides the two user foreign keys to SERVISKULLANICI.ID, no
 * constraint or index is declared on these columns. LinaVtObje builds a new object on every call.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    public class VtServisLinaNesne : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable()
            {
                ObjeAd = "SERVISLINANESNE"
            };
            // PARENTID has Precision 18, like the other id columns, while TURID has Precision 3.
            vt.Kolonlar.Add(new VtKolonNumber()
            {
                ColumnName = "PARENTID",
                Precision = 18,
                NotNull = true
            });
            vt.Kolonlar.Add(new VtKolonNumber()
            {
                ColumnName = "TURID",
                Precision = 3,
                NotNull = true
            });
            vt.Kolonlar.Add(new VtKolonVarChar2()
            {
                ColumnName = "AD",
                Size = 50,
                NotNull = true
            });
            // Here ACIKLAMA is NotNull with size 200. In SERVISGRUPAD the same column name is
            // optional.
            vt.Kolonlar.Add(new VtKolonVarChar2()
            {
                ColumnName = "ACIKLAMA",
                Size = 200,
                NotNull = true
            });
            // Neither column sets a Scale. Precision limits TURDETAYKOD to 4 digits and SIRANO to
            // 3.
            vt.Kolonlar.Add(new VtKolonNumber()
            {
                ColumnName = "TURDETAYKOD",
                Precision = 4,
            });
            vt.Kolonlar.Add(new VtKolonNumber()
            {
                ColumnName = "SIRANO",
                Precision = 3,
            });
            vt.Kisitlamalar.Add(new VtKisitlamaForeignKey()
            {
                Sira = 1,
                TabloKolon = vt.IlkKayitKullaniciId,
                RefTablo = "SERVISKULLANICI",
                RefKolon = "ID"
            });
            vt.Kisitlamalar.Add(new VtKisitlamaForeignKey()
            {
                Sira = 2,
                TabloKolon = vt.SonKayitKullaniciId,
                RefTablo = "SERVISKULLANICI",
                RefKolon = "ID"
            });
            return vt;
        }
    }
}
