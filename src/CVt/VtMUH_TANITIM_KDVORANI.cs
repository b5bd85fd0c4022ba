/*
 * Builds the MUH_TANITIM_KDVORANI table definition in the same way: five columns led by a NotNull
 * KODU, and one VtUIndex on that same KODU instance.
 */
using System.Collections.Generic;
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    public class VtMUH_TANITIM_KDVORANI : ValleLio.Lib.Vt.IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable table = new VtTable();
            table.ObjeAd = "MUH_TANITIM_KDVORANI";

            //Kolonların Tanıtıldığı Yer

            VtKolon KODU = new VtKolonNumber {ColumnName = "KODU", Precision = 18, NotNull = true};
            table.Kolonlar.Add(KODU);

            // KDVORANI is the only column with Scale 2, so its values carry two decimal places, as
            // in 12.34.
            table.Kolonlar.Add(new VtKolonNumber {ColumnName = "KDVORANI", Precision = 18, Scale = 2});
            table.Kolonlar.Add(new VtKolonInteger {ColumnName = "AKTIF"});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "ACIKLAMA191", Size = 50});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "ACIKLAMA391", Size = 50});

            //Indexler
            VtIndexObject Index1 =
            new VtUIndex { Sira = 1, Kolonlar = new List<VtKolon>() { KODU } };
            // Sira = 1 with KODU as the only indexed column, matching the first table's index.
            table.Indexler.Add(Index1);

            return table;
        }
    }
}
