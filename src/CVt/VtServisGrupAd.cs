/*
 * Describes the SERVISGRUPAD table. It has a required AD column of size 100, an optional ACIKLAMA
 * of size 200, and two foreign keys to SERVISKULLANICI.ID.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    public class VtServisGrupAd : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable()
            {
                ObjeAd = "SERVISGRUPAD"
            };
            vt.Kolonlar.Add(new VtKolonVarChar2()
            {
                ColumnName = "AD",
                Size = 100,
                NotNull = true
            });
            vt.Kolonlar.Add(new VtKolonVarChar2()
            {
                ColumnName = "ACIKLAMA",
                Size = 200
            });
            // vt.IlkKayitKullaniciId and vt.SonKayitKullaniciId come from VtTable itself, not from
            // a Kolonlar.Add here. Sira numbers the two constraints 1 and 2.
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
