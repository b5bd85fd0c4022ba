namespace ValleLio.Lib.Vt
{
    /// <summary>
    /// A column. Tur picks the DDL that VtIslem.KolonOlusturmaScript writes for it.
    /// </summary>
    public abstract class VtKolon
    {
        private string _default;

        public string ColumnName { get; set; }
        public VeriTip Tur { get; protected set; }
        public bool NotNull { get; set; }
        public bool PK { get; set; }

        /// <summary>
        /// Set to the bare value ("0", "SYSDATE"); read as the DDL clause ("DEFAULT 0"), or ""
        /// when no default is set, because the DDL writes it as is.
        /// </summary>
        public string Default
        {
            get { return string.IsNullOrEmpty(_default) ? "" : "DEFAULT " + _default; }
            set { _default = value; }
        }
    }

    /// <summary>NUMBER, NUMBER(p) or NUMBER(p,s): Precision and Scale are written when above 0.</summary>
    public class VtKolonNumber : VtKolon
    {
        public VtKolonNumber() { Tur = VeriTip.NUMBER; }
        public int Precision { get; set; }
        public int Scale { get; set; }
    }

    /// <summary>A whole number that fits an int: NUMBER(10).</summary>
    public class VtKolonInteger : VtKolonNumber
    {
        public VtKolonInteger() { Precision = 10; }
    }

    public class VtKolonVarChar2 : VtKolon
    {
        public VtKolonVarChar2() { Tur = VeriTip.VARCHAR2; }
        public int Size { get; set; }
        public ByteCharTip? ByteChar { get; set; }
    }

    public class VtKolonChar : VtKolon
    {
        public VtKolonChar() { Tur = VeriTip.CHAR; }
        public int Size { get; set; }
        public ByteCharTip? ByteChar { get; set; }
    }

    public class VtKolonNChar : VtKolon
    {
        public VtKolonNChar() { Tur = VeriTip.NCHAR; }
        public int Size { get; set; }
    }

    public class VtKolonNVarChar2 : VtKolon
    {
        public VtKolonNVarChar2() { Tur = VeriTip.NVARCHAR2; }
        public int Size { get; set; }
    }

    /// <summary>TimeStampTip is the fractional precision; TimeStampZone 0 none, 1 WITH TIME ZONE, 2 WITH LOCAL TIME ZONE.</summary>
    public class VtKolonTimestamp : VtKolon
    {
        public VtKolonTimestamp() { Tur = VeriTip.TIMESTAMP; }
        public int TimeStampTip { get; set; }
        public int TimeStampZone { get; set; }
    }

    public class VtKolonRaw : VtKolon
    {
        public VtKolonRaw() { Tur = VeriTip.RAW; }
        public int Size { get; set; }
    }

    public class VtKolonFloat : VtKolon
    {
        public VtKolonFloat() { Tur = VeriTip.FLOAT; }
        public int Precision { get; set; }
    }

    public class VtKolonUrowId : VtKolon
    {
        public VtKolonUrowId() { Tur = VeriTip.UROWID; }
        public int Size { get; set; }
    }

    public class VtKolonDate : VtKolon
    {
        public VtKolonDate() { Tur = VeriTip.DATE; }
    }
}
