/*
 * Defines SERVISSQLHATALOG as time, statement text and error text, with no foreign keys.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    /// <summary>
    /// Failed statements and their error text (VtIslem.SqlHataLogla, default schema).
    /// </summary>
    public class VtServisSqlHataLog : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable()
            {
                ObjeAd = "SERVISSQLHATALOG"
            };
            // TARIH defaults to SYSDATE when the insert omits it.
            vt.Kolonlar.Add(new VtKolonDate() { ColumnName = "TARIH", Default = "SYSDATE" });
            // SQL is a CLOB, so statements longer than a VARCHAR2 column can hold still fit.
            vt.Kolonlar.Add(new VtKolonClob() { ColumnName = "SQL" });
            // HATA is a VARCHAR2 of at most 4000 characters.
            vt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "HATA", Size = 4000 });
            return vt;
        }
    }
}
