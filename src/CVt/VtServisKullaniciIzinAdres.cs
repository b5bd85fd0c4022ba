/*
 * Defines SERVISKULLANICIIZINADRES: per-user address rows, with both audit user columns tied to
 * SERVISKULLANICI IDs.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    /// <summary>
    /// Addresses (MAC or IP) a user may sign in from: TURID -1, 1 or 2 gives the kind, IZIN 1/0.
    /// </summary>
    public class VtServisKullaniciIzinAdres : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable()
            {
                ObjeAd = "SERVISKULLANICIIZINADRES"
            };
            // KULLANICIID itself has no foreign-key constraint; only the audit columns are
            // constrained.
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "KULLANICIID", Precision = 18 });
            // Precision 2 fits values from -99 to 99, which covers -1.
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "TURID", Precision = 2 });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "IZIN", Precision = 1 });
            vt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "ADRES", Size = 100 });
            // Sira numbers the constraints. A row's first-save user must be an existing
            // SERVISKULLANICI ID.
            vt.Kisitlamalar.Add(new VtKisitlamaForeignKey()
            {
                Sira = 1,
                TabloKolon = vt.IlkKayitKullaniciId,
                RefTablo = "SERVISKULLANICI",
                RefKolon = "ID"
            });
            // The last-save user is checked the same way.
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
