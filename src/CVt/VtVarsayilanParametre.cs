/*
 * Returns a PL/SQL block that makes SERVISPARAMETRE row 1 hold CLIENTGUNCELLEMESURESI 86400,
 * updating the row when it exists and inserting it otherwise; unlike the other classes it returns
 * text and does not implement IVtObje.
 */
namespace ValleLio.WS.CVt
{
    public class VtVarsayilanParametre
    {
        public string Insertsql()
        {
            return $@"DECLARE S NUMBER(1) := 0;
                        BEGIN
                        SELECT  COUNT(*) INTO S FROM  SERVISPARAMETRE WHERE ID = 1;
                        IF S > 0 THEN
                        UPDATE SERVISPARAMETRE
                        SET
                        CLIENTGUNCELLEMESURESI = 86400
                        WHERE ID = 1;
                        ELSE
                        INSERT INTO SERVISPARAMETRE 
                        ( ID, CLIENTGUNCELLEMESURESI)  
                        VALUES 
                        ( 1, 86400 );
                        END IF;
                        END;";
        }
    }
}
