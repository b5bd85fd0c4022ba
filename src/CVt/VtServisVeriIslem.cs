using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    /// <summary>
    /// Change log written by Vt.Log: ISLEM is VtIslemTur (1 insert, 2 update, 3 delete), the two
    /// texts are the record before and after. No foreign keys: Log writes user 0 into the audit
    /// columns, and the default schema logs for users of every institution.
    /// </summary>
    public class VtServisVeriIslem : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable()
            {
                ObjeAd = "SERVISVERIISLEM"
            };
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "GALVAREXNESNEID", Precision = 18 });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "ISLEM", Precision = 1 });
            vt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "TABLO", Size = 50 });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "TABLOKAYITID", Precision = 18 });
            vt.Kolonlar.Add(new VtKolonClob() { ColumnName = "VERIONCEKI" });
            vt.Kolonlar.Add(new VtKolonClob() { ColumnName = "VERISONRAKI" });
            return vt;
        }
    }
}
