/*
 * Describes the SERVISGRUPYETKILERI table. Its rows pair a GRUPID with a TURID and a YETKIID and
 * carry the YETKI and YETKI1 values. The table also declares the same two foreign keys to
 * SERVISKULLANICI.ID as the other service tables. LinaVtObje builds a new VtTable on each call.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    public class VtServisGrupYetkileri : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable()
            {
                ObjeAd = "SERVISGRUPYETKILERI"
            };
            vt.Kolonlar.Add(new VtKolonNumber()
            {
                ColumnName = "GRUPID",
                Precision = 18,
                NotNull = true
            });
            // TURID gets Precision 3, the same as TURID in SERVISLINANESNE. GRUPID and YETKIID use
            // 18.
            vt.Kolonlar.Add(new VtKolonNumber()
            {
                ColumnName = "TURID",
                Precision = 3,
                NotNull = true
            });
            vt.Kolonlar.Add(new VtKolonNumber()
            {
                ColumnName = "YETKIID",
                Precision = 18,
                NotNull = true
            });
            // YETKI has Precision 1 and is NotNull with Default "0", so a row inserted without it
            // takes 0. YETKI1 after it may be null and sets no default.
            vt.Kolonlar.Add(new VtKolonNumber()
            {
                ColumnName = "YETKI",
                Precision = 1,
                NotNull = true,
                Default = "0",
            });
            vt.Kolonlar.Add(new VtKolonNumber()
            {
                ColumnName = "YETKI1",
                Precision = 1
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
