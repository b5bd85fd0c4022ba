/*
 * Defines SERVISKULLANICIYETKILERI: a user's grant rows, with every key column required and both
 * audit users tied to SERVISKULLANICI IDs.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    /// <summary>
    /// A user's grants, shaped as SERVISGRUPYETKILERI with KULLANICIID for GRUPID. TURID 1-5 are
    /// object types; TURID 6 is role membership, with the role's ID in YETKIID.
    /// </summary>
    public class VtServisKullaniciYetkileri : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable()
            {
                ObjeAd = "SERVISKULLANICIYETKILERI"
            };
            // KULLANICIID, TURID and YETKIID are all NOT NULL. KULLANICIID has no foreign key of
            // its own.
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "KULLANICIID", Precision = 18, NotNull = true });
            // Precision 3 gives TURID room for values up to 999.
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "TURID", Precision = 3, NotNull = true });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "YETKIID", Precision = 18, NotNull = true });
            // YETKI defaults to 0 when an insert omits it.
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "YETKI", Precision = 1, NotNull = true, Default = "0" });
            // YETKI1 is optional, unlike YETKI.
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "YETKI1", Precision = 1 });
            // The first-save user must exist in SERVISKULLANICI.
            vt.Kisitlamalar.Add(new VtKisitlamaForeignKey()
            {
                Sira = 1,
                TabloKolon = vt.IlkKayitKullaniciId,
                RefTablo = "SERVISKULLANICI",
                RefKolon = "ID"
            });
            // The last-save user must exist in SERVISKULLANICI.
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
