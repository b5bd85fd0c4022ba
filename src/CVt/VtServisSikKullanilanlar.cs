/*
 * Defines SERVISSIKKULLANILANLAR: one row per user and form, with an order number and audit users
 * tied to SERVISKULLANICI.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    /// <summary>
    /// A user's favourite forms: FORMID is a SERVISLINANESNE ID, SIRANO their order.
    /// </summary>
    public class VtServisSikKullanilanlar : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable()
            {
                ObjeAd = "SERVISSIKKULLANILANLAR"
            };
            // USERID and FORMID have no foreign keys of their own.
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "USERID", Precision = 18 });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "FORMID", Precision = 18 });
            // Precision 5 allows SIRANO values up to 99999.
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "SIRANO", Precision = 5 });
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
