/*
 * Builds a script object that resets SERVISLINANESNETUR to a fixed list of seven ID and label
 * rows; LinaVtObje only assembles that object and runs nothing itself.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    public class SbtServisLinaNesneTur : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtScript objs = new()
            {
                ObjeAd = "InsertSQL",
                Sql = @"BEGIN 
                        DELETE SERVISLINANESNETUR; 
                        COMMIT; 
                        INSERT ALL 
                        INTO SERVISLinaNESNETUR (ID,AD) VALUES (1,'MODUL') 
                        INTO SERVISLinaNESNETUR (ID,AD) VALUES (2,'MENÜ') 
                        INTO SERVISLinaNESNETUR (ID,AD) VALUES (3,'FORM') 
                        INTO SERVISLinaNESNETUR (ID,AD) VALUES (4,'BUTON') 
                        INTO SERVISLinaNESNETUR (ID,AD) VALUES (5,'KAYIT BUTON') 
                        INTO SERVISLinaNESNETUR (ID,AD) VALUES (6,'GRUP') 
                        INTO SERVISLinaNESNETUR (ID,AD) VALUES (7,'KULLANICI') 
                        SELECT * FROM dual; 
                        END;"
            };
            return objs;
        }
    }
}
