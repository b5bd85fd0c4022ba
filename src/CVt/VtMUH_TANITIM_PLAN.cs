/*
 * Describes the MUH_TANITIM_PLAN table as a VtTable: a list of typed columns and one VtUIndex over
 * the three required columns FIRMAID, ISLEMYILI and HESAPKODU. LinaVtObje holds no state and
 * builds a new object on each call. VtOlustur.GetVtHazirla calls it while building its list, and
 * GetVtOlustur passes the result to VtIslem.VtObjeOlustur with a kurumKod.
 */
using ValleLio.Lib.Vt;
using System.Collections.Generic;

namespace ValleLio.WS.CVt
{
    public class VtMUH_TANITIM_PLAN : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable();
            vt.ObjeAd = "MUH_TANITIM_PLAN";
            // FIRMAID, ISLEMYILI and HESAPKODU are kept in local variables instead of being added
            // inline because the same variables are listed again in the index at the end. They are
            // the only NotNull columns in this table; every later column is optional.
            var kfirmaId = new VtKolonNumber()
            {
                ColumnName = "FIRMAID",
                Precision = 18,
                NotNull = true,
            };
            vt.Kolonlar.Add(kfirmaId);
            var kislemYil = new VtKolonInteger()
            {
                ColumnName = "ISLEMYILI",
                NotNull = true,
            };
            vt.Kolonlar.Add(kislemYil);
            var khesapkodu = new VtKolonVarChar2()
            {
                ColumnName = "HESAPKODU",
                Size = 20,
                NotNull = true,
            };
            vt.Kolonlar.Add(khesapkodu);
            vt.Kolonlar.Add(new VtKolonVarChar2()
            {
                ColumnName = "ADI",
                Size = 250,
            });
            vt.Kolonlar.Add(new VtKolonVarChar2()
            {
                ColumnName = "BEYANNAMEADI",
                Size = 250,
            });
            vt.Kolonlar.Add(new VtKolonInteger()
            {
                ColumnName = "ISLEMKODU",
            });
            vt.Kolonlar.Add(new VtKolonInteger()
            {
                ColumnName = "SEVIYEKODU",
            });
            // KDVHESAPKODUID uses the same Precision 18 as FIRMAID, while KDVHESAPKODU next to it
            // has the same size 20 as HESAPKODU.
            vt.Kolonlar.Add(new VtKolonNumber()
            {
                ColumnName = "KDVHESAPKODUID",
                Precision = 18,
            });
            vt.Kolonlar.Add(new VtKolonVarChar2()
            {
                ColumnName = "KDVHESAPKODU",
                Size = 20,
            });
            // KDVORANI is the only column in this table that sets a Scale. It is 2, beside
            // Precision 18.
            vt.Kolonlar.Add(new VtKolonNumber()
            {
                ColumnName = "KDVORANI",
                Precision = 18,
                Scale = 2,
            });
            vt.Kolonlar.Add(new VtKolonInteger()
            {
                ColumnName = "BORCALACAK",
            });
            vt.Kolonlar.Add(new VtKolonInteger()
            {
                ColumnName = "KDVHESAPLAMADAOZELDURUM",
            });
            vt.Kolonlar.Add(new VtKolonInteger()
            {
                ColumnName = "ISLETMEHESAPTIPI",
            });
            vt.Kolonlar.Add(new VtKolonInteger()
            {
                ColumnName = "ISLETMEHESAPOZETIGRUBU",
            });
            vt.Kolonlar.Add(new VtKolonVarChar2()
            {
                ColumnName = "PARACINSI",
                Size = 20,
            });
            vt.Kolonlar.Add(new VtKolonInteger()
            {
                ColumnName = "BEYANNAMEDEGOSTERME",
            });
            vt.Kolonlar.Add(new VtKolonInteger()
            {
                ColumnName = "HESAPTURU",
            });
            // The index names the three required columns in firm, year, account-code order. It is
            // numbered Sira = 1 and is the only index on this table.
            VtUIndex indexIlk = new VtUIndex()
            {
                Sira = 1,
                Kolonlar = new List<VtKolon>()
                {
                    kfirmaId,
                    kislemYil,
                    khesapkodu
                }
            };
            vt.Indexler.Add(indexIlk);
            return vt;
        }
    }
}
