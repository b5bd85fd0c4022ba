namespace ValleLio.WS.CVt
{
    /// <summary>
    /// The default user ADMIN (ID 1) with system and program rights; added only when missing, so
    /// a rerun keeps its password. It starts without a password: the first sign-in answers
    /// HataTipi 4 and SifreDegistir by code sets one (its SIFRE IS NULL branch).
    /// </summary>
    public class VtVarsayilanKullanici
    {
        public string Insertsql()
        {
            return $@"DECLARE S NUMBER(1) := 0;
                        BEGIN
                        SELECT COUNT(*) INTO S FROM SERVISKULLANICI WHERE ID = 1;
                        IF S = 0 THEN
                        INSERT INTO SERVISKULLANICI
                        ( ID, KODU, ADI, TIP, KILITLI, SISTEMYETKISI, PROGRAMYETKISI, FIRMALISTESITAMYETKI, MOBILTAMYETKI, ILKKAYITTARIHI )
                        VALUES
                        ( 1, 'ADMIN', 'ADMIN', 1, 0, 1, 1, 1, 1, SYSDATE );
                        END IF;
                        END;";
        }
    }
}
