using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    /// <summary>
    /// MUH_TANITIM_PLAN with its code split as HesapPlaniTanitimiCI.HesapKoduOlustur builds it
    /// (3-digit main account, then four 4-digit details: ANAHESAP, DETAY1..DETAY4) and the display
    /// forms HESAPFORMAT and KDVHESAPFORMAT: the non-zero parts joined with dots, as
    /// HesapKoduBirlestir keeps them, e.g. 1200001000200000000 -> 120.0001.0002.
    /// </summary>
    public class VtViewHesapPlani : IVtObje
    {
        public VtObje LinaVtObje()
        {
            return new VtView
            {
                ObjeAd = "V_HESAPPLANI",
                Sql = @"CREATE OR REPLACE VIEW V_HESAPPLANI AS
                        SELECT P.*,
                        SUBSTR(P.HESAPKODU,1,3) + 0 AS ANAHESAP,
                        SUBSTR(P.HESAPKODU,4,4) + 0 AS DETAY1,
                        SUBSTR(P.HESAPKODU,8,4) + 0 AS DETAY2,
                        SUBSTR(P.HESAPKODU,12,4) + 0 AS DETAY3,
                        SUBSTR(P.HESAPKODU,16,4) + 0 AS DETAY4,
                        " + Format("P.HESAPKODU") + @" AS HESAPFORMAT,
                        " + Format("P.KDVHESAPKODU") + @" AS KDVHESAPFORMAT
                        FROM MUH_TANITIM_PLAN P"
            };
        }

        private static string Format(string kolon)
        {
            string sql = "SUBSTR(" + kolon + ",1,3)";
            for (int i = 4; i <= 16; i += 4)
            {
                sql += string.Format(" || CASE WHEN SUBSTR({0},{1},4) <> '0000' THEN '.' || SUBSTR({0},{1},4) END", kolon, i);
            }
            return sql;
        }
    }
}
