/*
 * Defines SERVISLINK: one row per session link, holding the user, client time, IP and MAC address,
 * with audit users tied to SERVISKULLANICI.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    /// <summary>
    /// Session links issued at sign-in (LinaLinkIslemCI). SISTEMTARIHI is stamped by the server.
    /// </summary>
    public class VtServisLink : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable()
            {
                ObjeAd = "SERVISLINK"
            };
            // KULLANICIID is not constrained; only the audit columns are.
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "KULLANICIID", Precision = 18 });
            // TARIH is separate from SISTEMTARIHI and has no default, so it holds whatever date
            // the writer supplies.
            vt.Kolonlar.Add(new VtKolonDate() { ColumnName = "TARIH" });
            vt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "IPADRES", Size = 50 });
            vt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "MACID", Size = 100 });
            // The SYSDATE default fills SISTEMTARIHI when an insert leaves it out.
            vt.Kolonlar.Add(new VtKolonDate() { ColumnName = "SISTEMTARIHI", Default = "SYSDATE" });
            // The first-save and last-save users must both exist in SERVISKULLANICI.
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
