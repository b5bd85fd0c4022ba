using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    /// <summary>
    /// SERVISLINANESNE with each node's module (the root ancestor, PARENTID = 0: MODULID its ID,
    /// MODULAD its AD) and CHILDS, the number of its direct children.
    /// </summary>
    public class VtViewServisLinaNesne : IVtObje
    {
        public VtObje LinaVtObje()
        {
            return new VtView
            {
                ObjeAd = "V_SERVISLINANESNE",
                Sql = @"CREATE OR REPLACE VIEW V_SERVISLINANESNE AS
                        WITH AGAC (ID, MODULID, MODULAD) AS
                        (
                        SELECT ID, ID, AD FROM SERVISLINANESNE WHERE PARENTID = 0
                        UNION ALL
                        SELECT N.ID, A.MODULID, A.MODULAD FROM SERVISLINANESNE N JOIN AGAC A ON N.PARENTID = A.ID
                        )
                        SELECT N.ID, N.PARENTID, N.AD, N.ACIKLAMA, N.TURID, N.TURDETAYKOD, N.SIRANO, A.MODULID, A.MODULAD,
                        (SELECT COUNT(*) FROM SERVISLINANESNE C WHERE C.PARENTID = N.ID) AS CHILDS
                        FROM SERVISLINANESNE N JOIN AGAC A ON A.ID = N.ID"
            };
        }
    }
}
