using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    /// <summary>
    /// Documents attached to a record (DjaGridCI, default schema): BELGEID and TIP name the
    /// record, ICERIK holds the file and BOYUT its length. No foreign keys: the audit columns
    /// carry users of every institution.
    /// </summary>
    public class VtDjaSayfa : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable()
            {
                ObjeAd = "DJASAYFA"
            };
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "BELGEID", Precision = 18 });
            vt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "TIP", Size = 50 });
            vt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "DOSYAADI", Size = 250 });
            vt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "UZANTI", Size = 20 });
            vt.Kolonlar.Add(new VtKolonDate() { ColumnName = "TARIH" });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "BOYUT", Precision = 18 });
            vt.Kolonlar.Add(new VtKolonBlob() { ColumnName = "ICERIK" });
            vt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "ACIKLAMA", Size = 500 });
            return vt;
        }
    }
}
