/*
 * Defines the SERVISKULLANICIMOBILMENU table, in which every column sets NotNull;
 * SERVISKULLANICIMOBILYETKI aims its MOBMENUID foreign key at this table's MENUID.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    public class VtServisKullaniciMobilMenu : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable objm = new();
            objm.ObjeAd = "SERVISKULLANICIMOBILMENU";


            // MENUID is assigned to Id with PK = true instead of being added to Kolonlar, which
            // makes it the key column that the MOBMENUID foreign key in SERVISKULLANICIMOBILYETKI
            // references.
            objm.Id = new VtKolonNumber() { ColumnName = "MENUID", Precision = 18, NotNull = true, PK = true };
            objm.Kolonlar.Add(new VtKolonNumber() { ColumnName = "PARENTID", Precision = 18, NotNull = true });
            objm.Kolonlar.Add(new VtKolonNumber() { ColumnName = "MODULID", Precision = 5, NotNull = true });
            objm.Kolonlar.Add(new VtKolonNumber() { ColumnName = "MODULTIPI", Precision = 2, NotNull = true });

            objm.Kolonlar.Add(new VtKolonNumber() { ColumnName = "MENUSIRA", Precision = 5, NotNull = true });
            objm.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "MENUADI", Size = 100, NotNull = true });
            objm.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "MENUPAGEADI", Size = 100, NotNull = true });
            objm.Kolonlar.Add(new VtKolonNumber() { ColumnName = "MENUTIPI", Precision = 2, NotNull = true });


            return objm;
        }
    }

}
