/*
 * Describes the SERVISLINANESNETUR table. It has one required AD column of size 50 and the same
 * two foreign keys to SERVISKULLANICI.ID as the other service tables.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    public class VtServisLinaNesneTur : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable()
            {
                ObjeAd = "SERVISLINANESNETUR"
            };
            vt.Kolonlar.Add(new VtKolonVarChar2()
            {
                ColumnName = "AD",
                Size = 50,
                NotNull = true
            });
            // Sira 1 is the IlkKayitKullaniciId constraint and Sira 2 the SonKayitKullaniciId one.
            // This is the same pairing the other service tables use.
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
