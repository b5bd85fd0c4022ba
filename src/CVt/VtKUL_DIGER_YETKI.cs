/*
 * Defines the KUL_DIGER_YETKI table with required TIP and KULLANICIID columns, an optional
 * FIRMAID, and an index over TIP then KULLANICIID.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    public class VtKUL_DIGER_YETKI : IVtObje
    {
        public VtObje LinaVtObje()
        {

            VtTable kult = new()
            {
                ObjeAd = "KUL_DIGER_YETKI"
            };


            VtKolon Kultip = new VtKolonInteger() { ColumnName = "TIP", NotNull = true };
            kult.Kolonlar.Add(Kultip);
            VtKolon Kulkulid = new VtKolonNumber() { ColumnName = "KULLANICIID", Precision = 18, NotNull = true };
            kult.Kolonlar.Add(Kulkulid);
            VtKolon Kulfirmaid = new VtKolonNumber() { ColumnName = "FIRMAID", Precision = 18 };
            kult.Kolonlar.Add(Kulfirmaid);


            // The index holds the same column objects added to Kolonlar, so editing a column above
            // changes what the index refers to; it is a VtIndex, not the VtUIndex used for
            // SERVISKULLANICIMOBILYETKI.
            var uindexkul = new VtIndex { Sira = 1, Kolonlar = new() { Kultip, Kulkulid } };
            kult.Indexler.Add(uindexkul);

            return kult;
        }


    }
}
