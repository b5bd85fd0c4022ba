/*
 * Defines SERVISKULLANICIMOBILYETKI, pairing a user with a mobile menu entry and two one-digit
 * DURUM and YETKI columns. A VtUIndex covers the user and menu pair, and four foreign keys tie
 * IlkKayitKullaniciId, SonKayitKullaniciId and the user column to SERVISKULLANICI.ID and the menu
 * column to SERVISKULLANICIMOBILMENU.MENUID.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    public class VtServisKullaniciMobilYetki : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable objm = new()
            {
                ObjeAd = "SERVISKULLANICIMOBILYETKI",
            };

            objm.Kolonlar.Add(new VtKolonNumber() { ColumnName = "SERVISKULLANICIID", Precision = 18, NotNull = true });
            objm.Kolonlar.Add(new VtKolonNumber() { ColumnName = "MOBMENUID", Precision = 10, NotNull = true });
            objm.Kolonlar.Add(new VtKolonNumber() { ColumnName = "DURUM", Precision = 1, NotNull = true });
            objm.Kolonlar.Add(new VtKolonNumber() { ColumnName = "YETKI", Precision = 1, NotNull = true });


            // Kolonlar[0] and Kolonlar[1] are chosen by position, so they mean SERVISKULLANICIID
            // and MOBMENUID only while the four Add calls above keep this order; the last two
            // foreign keys index the list the same way.
            var uindexm = new VtUIndex { Sira = 1, Kolonlar = new() { objm.Kolonlar[0], objm.Kolonlar[1] } };
            objm.Indexler.Add(uindexm);

            var kisitlamaym = new VtKisitlamaForeignKey()
            {
                Sira = 1,
                TabloKolon = objm.IlkKayitKullaniciId,
                RefTablo = "SERVISKULLANICI",
                RefKolon = "ID"
            };

            var kisitlamaym1 = new VtKisitlamaForeignKey()
            {
                Sira = 2,
                TabloKolon = objm.SonKayitKullaniciId,
                RefTablo = "SERVISKULLANICI",
                RefKolon = "ID"
            };

            var kisitlamaym2 = new VtKisitlamaForeignKey()
            {
                Sira = 3,
                TabloKolon = objm.Kolonlar[0],
                RefTablo = "SERVISKULLANICI",
                RefKolon = "ID"
            };

            var kisitlamaym3 = new VtKisitlamaForeignKey()
            {
                Sira = 4,
                TabloKolon = objm.Kolonlar[1],
                RefTablo = "SERVISKULLANICIMOBILMENU",
                RefKolon = "MENUID"
            };
            // Constraints are added in their Sira order, 1 through 4.
            objm.Kisitlamalar.Add(kisitlamaym);
            objm.Kisitlamalar.Add(kisitlamaym1);

            objm.Kisitlamalar.Add(kisitlamaym2);
            objm.Kisitlamalar.Add(kisitlamaym3);

            return objm;
        }
    }
}
