/*
 * Defines SERVISMODULKONTROL: module names with a version text, a one-digit status, and a
 * server-stamped time; audit users are tied to SERVISKULLANICI.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    /// <summary>
    /// Module versions recorded by ServisUpdateCI.VtGuncelModulYaz: the current rows have ISLEM 0,
    /// rows being replaced ISLEM 1. ISLEMTARIHI is stamped by the server.
    /// </summary>
    public class VtServisModulKontrol : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable()
            {
                ObjeAd = "SERVISMODULKONTROL"
            };
            vt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "MODULAD", Size = 100 });
            // VERSIYON is text of up to 50 characters, not a number.
            vt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "VERSIYON", Size = 50 });
            // ISLEM defaults to 0, so a row inserted without it counts as current and is returned
            // by StartCI.ModulKontrol.
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "ISLEM", Precision = 1, Default = "0" });
            // ISLEMTARIHI defaults to SYSDATE when an insert omits it.
            vt.Kolonlar.Add(new VtKolonDate() { ColumnName = "ISLEMTARIHI", Default = "SYSDATE" });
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
