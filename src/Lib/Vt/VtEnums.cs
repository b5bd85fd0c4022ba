namespace ValleLio.Lib.Vt
{
    /// <summary>
    /// Kind of a schema object. Table and Sequance are written with ToString() and compared with
    /// USER_OBJECTS.OBJECT_TYPE; Tablo is the kind VtIslem creates a table for.
    /// </summary>
    public enum VtObjeTur
    {
        Tablo = 1,
        View = 2,
        Trigger = 3,
        Fonksiyon = 4,
        Procedure = 5,
        Script = 6,
        Table = 7,
        Sequance = 8
    }

    /// <summary>
    /// Column type. VtIslem writes the name of the size-less members as the SQL type, so the
    /// names are the Oracle type names.
    /// </summary>
    public enum VeriTip
    {
        NUMBER,
        VARCHAR2,
        CHAR,
        NCHAR,
        NVARCHAR2,
        TIMESTAMP,
        RAW,
        FLOAT,
        UROWID,
        DATE,
        LONG,
        CLOB,
        NCLOB,
        BLOB,
        TIMESTAMPZ,
        TIMESTAMPLZ,
        INTERVALDS,
        INTERVALYM,
        BINARYDOUBLE,
        BINARYFLOAT,
        ANYTYPE,
        XMLTIP
    }

    /// <summary>Length semantics appended to a CHAR/VARCHAR2 size.</summary>
    public enum ByteCharTip
    {
        BYTE,
        CHAR
    }

    public enum VtIndexTur
    {
        NORMAL,
        UNIQUE
    }

    public enum VtKisitlamaTur
    {
        Check,
        Unique,
        ForeignKey
    }
}
