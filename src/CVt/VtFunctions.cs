/*
 * Each class here implements IVtObje by returning a VtFunction whose Sql is the CREATE OR REPLACE
 * text of one stored function, so applying it again replaces the function rather than failing. Two
 * functions climb SERVISLINANESNE from a node to the row whose PARENTID is 0, two compute a user's
 * permission for an item, and one hashes a string. The permission functions read SERVISKULLANICI,
 * V_SERVISLINANESNE and the user and group permission tables.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    /// <summary>
    /// Returns the bracketed path of a SERVISLINANESNE node. The recursive query starts at the node
    /// as [ACIKLAMA] and, at each parent, prefixes [parent ACIKLAMA]. to the text gathered so far;
    /// the row that reaches PARENTID 0 is the answer. Example: node 7 'B' under node 3 'A', whose
    /// PARENTID is 0, gives '[B]' and then '[A].[B]'. If no row in the chain reaches PARENTID 0,
    /// SELECT INTO raises NO_DATA_FOUND.
    /// </summary>
    public class VtFnServisLinaNesneFullAd : IVtObje
    {
        public VtObje LinaVtObje()
        {
            var fnlinaNesneFullAd = new VtFunction
            {
                ObjeAd = "FN_SERVISLinaNESNEFULLAD",
                Sql = @"CREATE OR REPLACE FUNCTION FN_SERVISLINANESNEFULLAD(LINANESNEID number) 
                        RETURN VARCHAR2  
                        IS sonuc VARCHAR2(500); 
                        BEGIN 
                        WITH xXx (ID,PARENTID,FULLAD) AS 
                        ( 
                        SELECT ID,PARENTID,'['|| ACIKLAMA || ']' FROM SERVISLINANESNE WHERE ID = LINANESNEID 
                        UNION ALL 
                        SELECT S.ID,S.PARENTID,'[' || S.ACIKLAMA || '].' || X.FULLAD FROM xXx x ,SERVISLINANESNE S 
                        WHERE x.PARENTID = S.ID 
                        ) 
                        SELECT FULLAD INTO sonuc From xXx WHERE PARENTID = 0; 
                        RETURN(sonuc);  
                        END;"
            };
            return fnlinaNesneFullAd;
        }
    }

    /// <summary>
    /// Returns 1 or 0 for a record button permission, reading YETKI when TurIdm is 1 and YETKI1
    /// otherwise. Users with SISTEMYETKISI 1 pass for items in module 999, and users with
    /// PROGRAMYETKISI 1 pass for items in other modules; these early exits return the row count,
    /// which can exceed 1. Otherwise the recursive set gathers the user's own rows plus group rows
    /// reached through type 6 rows, nested groups included, and the type 5 rows for the item are
    /// combined as MAX times MIN.
    /// </summary>
    public class VtFnServisKullaniciKytBtnYetki : IVtObje
    {
        public VtObje LinaVtObje()
        {
            // With 0 or 1 values, MAX times MIN is 1 only when every matching row is 1: rows 1, 1,
            // 0 give 1 * 0 = 0, so a single 0 row decides the result. With no matching rows both
            // aggregates are NULL, the >= 1 test is not true, and the result is 0. A user ID
            // absent from SERVISKULLANICI makes the first SELECT INTO raise NO_DATA_FOUND.
            var fnsistemyetki =new VtFunction
            {
                ObjeAd = "FN_SERVISKULLANICIKYTBTNYETKI",
                Sql = @"CREATE OR REPLACE FUNCTION FN_SERVISKULLANICIKYTBTNYETKI(KullaniciIdm number ,TurIdm  number,YetkiIdm number)  
                        RETURN NUMBER  IS sonuc NUMBER;  
                        TYPE YetkiSonuc IS RECORD   (y1 NUMBER(1), y2 NUMBER(1));  
                        SISTEMYETKISI NUMBER(1);
                        PROGRAMYETKISI NUMBER(1);
                        YetkiRow YetkiSonuc;  
                        BEGIN    
                        SELECT SISTEMYETKISI,PROGRAMYETKISI INTO SISTEMYETKISI,PROGRAMYETKISI FROM SERVISKULLANICI WHERE ID = KullaniciIdm;
                        IF(SISTEMYETKISI = 1) THEN
                        SELECT COUNT(*) TOPLAM INTO sonuc  FROM V_SERVISLINANESNE WHERE MODULID = 999 AND ID = YetkiIdm;
                        IF (sonuc>=1) THEN  RETURN(sonuc);
                        END IF;  
                        END IF;
                        IF(PROGRAMYETKISI = 1) THEN
                        SELECT COUNT(*) TOPLAM INTO sonuc  FROM V_SERVISLINANESNE WHERE MODULID <> 999 AND ID = YetkiIdm;
                        IF (sonuc>=1) THEN  RETURN(sonuc);
                        END IF;  
                        END IF;
                        WITH YETKI (ID,GRUPID,TURID,YETKIID,YETKI,YETKI1 ) 
                        AS (  
                        SELECT ID, -1, TURID, YETKIID, YETKI,YETKI1  
                        FROM SERVISKULLANICIYETKILERI  
                        WHERE KULLANICIID = KullaniciIdm  
                        UNION ALL  
                        SELECT G.ID,G.GRUPID,G.TURID,G.YETKIID,G.YETKI,G.YETKI1   
                        FROM YETKI Y, SERVISGRUPYETKILERI G   
                        WHERE Y.YETKIID = G.GRUPID AND Y.TURID = 6  
                        )  
                        SELECT (MAX(YETKI) * MIN(YETKI)) YETKI,(MAX(YETKI1) * MIN(YETKI1)) YETKI1 INTO YetkiRow  
                        FROM YETKI  WHERE TURID = 5  AND YETKIID = YetkiIdm;  
                        IF (TurIdm = 1) THEN  
                        IF (YetkiRow.y1>=1) THEN  sonuc := 1;  else  sonuc:=0;  
                        END IF;  
                        ELSE  IF (YetkiRow.y2>=1) THEN  sonuc := 1;  else  sonuc:=0;  
                        END IF; 
                        END IF;    
                        RETURN(sonuc);   
                        END;"
            };
            return fnsistemyetki;
        }
    }

    /// <summary>
    /// Follows FN_SERVISKULLANICIKYTBTNYETKI but with one YETKI column, and TurIdm chooses the
    /// permission type itself: only rows whose TURID equals TurIdm, never the type 6 group links,
    /// and whose YETKIID is the item are combined. The MAX times MIN result, or NULL when nothing
    /// matches, is then mapped to 1 or 0.
    /// </summary>
    public class VtFnServisKullaniciYetki : IVtObje
    {
        public VtObje LinaVtObje()
        {
            var fnsistemyetki = new VtFunction
            {
                ObjeAd = "FN_SERVISKULLANICIYETKI",
                Sql = @"CREATE OR REPLACE FUNCTION FN_SERVISKULLANICIYETKI(KullaniciIdm number ,TurIdm  number,YetkiIdm number)  
                        RETURN NUMBER  IS sonuc NUMBER; 
                        SISTEMYETKISI NUMBER(1);
                        PROGRAMYETKISI NUMBER(1);
                        TYPE YetkiSonuc IS RECORD   (mx NUMBER(1), mn NUMBER(1));  
                        BEGIN    
                        SELECT SISTEMYETKISI,PROGRAMYETKISI INTO SISTEMYETKISI,PROGRAMYETKISI FROM SERVISKULLANICI WHERE ID = KullaniciIdm;
                        IF(SISTEMYETKISI = 1) THEN
                        SELECT COUNT(*) TOPLAM INTO sonuc  FROM V_SERVISLINANESNE WHERE MODULID = 999 AND ID = YetkiIdm;
                        IF (sonuc>=1) THEN  RETURN(sonuc);
                        END IF;  
                        END IF;
                        IF(PROGRAMYETKISI = 1) THEN
                        SELECT COUNT(*) TOPLAM INTO sonuc  FROM V_SERVISLINANESNE WHERE MODULID <> 999 AND ID = YetkiIdm;
                        IF (sonuc>=1) THEN  RETURN(sonuc);
                        END IF;  
                        END IF;
                        WITH YETKI (ID,GRUPID,TURID,YETKIID,YETKI ) 
                        AS 
                        (  
                        SELECT ID, -1, TURID, YETKIID, YETKI  
                        FROM SERVISKULLANICIYETKILERI  
                        WHERE KULLANICIID = KullaniciIdm  
                        UNION ALL  
                        SELECT G.ID,G.GRUPID,G.TURID,G.YETKIID,G.YETKI   
                        FROM YETKI Y, SERVISGRUPYETKILERI G   
                        WHERE Y.YETKIID = G.GRUPID AND Y.TURID = 6  
                        )  
                        SELECT (MAX(YETKI) * MIN(YETKI)) YETKI INTO sonuc  
                        FROM YETKI  
                        WHERE TURID <> 6 AND TURID = TurIdm AND YETKIID = YetkiIdm;  
                        IF (sonuc>=1) THEN  sonuc := 1;  else  sonuc:=0;  
                        END IF;  
                        RETURN(sonuc);   
                        END;"
            };
            return fnsistemyetki;
        }
    }

    /// <summary>
    /// Returns the MD5 digest of the input as hexadecimal text: the 16-byte digest comes back as a
    /// string, is cast to RAW and converted to 32 hex characters.
    /// </summary>
    public class VtFnSifrele : IVtObje
    {
        public VtObje LinaVtObje()
        {
            var fnsifrele = new VtFunction
            {
                ObjeAd = "FNSIFRELE",
                Sql = @"CREATE OR REPLACE FUNCTION FNSIFRELE (parola VARCHAR2) 
                        RETURN VARCHAR2 
                        IS 
                        sifreli   VARCHAR2 (250); 
                        BEGIN 
                           sifreli :=RAWTOHEX(UTL_RAW.cast_to_raw(DBMS_OBFUSCATION_TOOLKIT.md5 (input_string=> parola))); 
                         RETURN sifreli; 
                        END;"
            };
            return fnsifrele;
        }
    }

    /// <summary>
    /// Returns the SIRANO of the root above a node: the recursive query climbs PARENTID links and
    /// keeps only the row whose PARENTID is 0. Example: node 12 under node 4, whose PARENTID is 0
    /// and SIRANO is 3, returns 3.
    /// </summary>
    public class VtFnYetkiSiraNo : IVtObje
    {
        public VtObje LinaVtObje()
        {
            var fnYetkiSiraNo = new VtFunction
            {
                ObjeAd = "FN_YETKISIRANO",
                Sql = @"CREATE OR REPLACE FUNCTION FN_YETKISIRANO(YetkiIdm NUMBER)
                        RETURN NUMBER
                        IS
                          Sonuc NUMBER;
                        BEGIN
                        WITH X (ID,PARENTID,SIRANO) AS
                        (
                        SELECT ID,PARENTID,SIRANO 
                        FROM SERVISLINANESNE
                        WHERE ID = YetkiIdm
                        UNION ALL
                        SELECT N.ID,N.PARENTID,N.SIRANO 
                        FROM SERVISLinaNESNE N
                        JOIN X X ON X.PARENTID = N.ID
                        )
                        SELECT SIRANO INTO Sonuc
                        FROM X
                        WHERE PARENTID = 0;

                        RETURN Sonuc; 
                        END;"
            };
            return fnYetkiSiraNo;
        }
    }

}
