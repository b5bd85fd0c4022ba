using ValleLio.Lib.CInterface;
using ValleLio.WS.Vt;
using System.Data;

namespace ValleLio.WS.CIslem
{
    /// <summary>
    /// Inferred from the name, SrvStartSV (called at client start, before sign-in, without
    /// IstekKontrol) and the SERVISMODULKONTROL table that VtGuncelModulYaz fills: the start-up
    /// check returns the module versions recorded for the institution (ISLEM = 0), which the
    /// client compares with its own files.
    /// </summary>
    public class StartCI
    {
        public DataTable ModulKontrol(StartType gType)
        {
            DataTable dt = VtIslem.ExecuteReader(@"SELECT MODULAD, VERSIYON, ISLEMTARIHI FROM SERVISMODULKONTROL
                                            WHERE ISLEM = 0 ORDER BY MODULAD", gType.KurumKod);
            dt.TableName = "SERVISMODULKONTROL";
            return dt;
        }
    }
}
