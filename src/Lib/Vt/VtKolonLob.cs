namespace ValleLio.Lib.Vt
{
    /// <summary>
    /// BLOB and CLOB columns (pictures, attached files, SQL and record texts); they take no size.
    /// </summary>
    public class VtKolonBlob : VtKolon
    {
        public VtKolonBlob() { Tur = VeriTip.BLOB; }
    }

    public class VtKolonClob : VtKolon
    {
        public VtKolonClob() { Tur = VeriTip.CLOB; }
    }
}
