/*
 * Lists active service users with a flag for whether each has a mobile row, lists the mobile menu
 * tree, and adds or stamps one user's SERVISKULLANICIMOBIL row. Kayit tries an UPDATE first and
 * runs the INSERT only when no row matched. It then rereads the row through OkuKey so the returned
 * object carries the row's ID. Each statement runs against the schema named by kurumKod, or by
 * istek.KurumKod in Kayit.
 */
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;
using ValleLio.WS.Vt;
using Oracle.DataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using Lina.Common;

namespace ValleLio.WS.CIslem
{
    /// <summary>
    /// Mobile users (SERVISKULLANICIMOBIL) and the lists SrvKullaniciMobilYetkiSV loads with them.
    /// </summary>
    public class KullaniciMobilCI
    {
        public DataTable KullaniciTable(string kurumKod)
        {
            // The LEFT JOIN keeps users who have no mobile row, and MOBIL turns the join result
            // into 1 or 0. NVL makes an empty PASIF count as 0, so users with PASIF null are
            // listed as active. The result is sorted by name.
            DataTable dt = VtIslem.ExecuteReader(@"SELECT K.ID, K.KODU, K.ADI, K.MOBILTAMYETKI,
                                            CASE WHEN M.ID IS NULL THEN 0 ELSE 1 END MOBIL
                                            FROM SERVISKULLANICI K
                                            LEFT JOIN SERVISKULLANICIMOBIL M ON M.SERVISKULLANICIID = K.ID
                                            WHERE K.TIP = 1 AND NVL(K.PASIF,0) = 0
                                            ORDER BY K.ADI", kurumKod);
            dt.TableName = "SERVISKULLANICI";
            return dt;
        }

        public DataTable MobilMenuTable(string kurumKod)
        {
            // Sorting by module, then parent, then MENUSIRA puts each parent's children together
            // and in display order.
            DataTable dt = VtIslem.ExecuteReader(@"SELECT MENUID, PARENTID, MODULID, MODULTIPI, MENUSIRA, MENUADI, MENUPAGEADI, MENUTIPI
                                            FROM SERVISKULLANICIMOBILMENU
                                            ORDER BY MODULID, PARENTID, MENUSIRA", kurumKod);
            dt.TableName = "SERVISKULLANICIMOBILMENU";
            return dt;
        }

        public KullaniciMobilCL OkuKey(long kullaniciId, string kurumKod)
        {
            // The result always carries the requested user ID. Id is whatever ID the mobile row
            // for that user has.
            KullaniciMobilCL cl = new KullaniciMobilCL { ServisKullaniciId = kullaniciId };
            cl.Id = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar("SELECT ID FROM SERVISKULLANICIMOBIL WHERE SERVISKULLANICIID = :SERVISKULLANICIID",
                new List<OracleParameter> { new OracleParameter("SERVISKULLANICIID", kullaniciId) }, kurumKod));
            return cl;
        }

        /// <summary>
        /// Adds the user's row when it is missing, otherwise stamps it; SonucAciklama carries the
        /// error text, empty on success.
        /// </summary>
        public KullaniciMobilCL Kayit(KullaniciMobilCL cl, ServisIstek istek)
        {
            try
            {
                // Param is a local function, so the UPDATE and the INSERT each get their own new
                // list of parameter objects.
                List<OracleParameter> Param() => new List<OracleParameter>
                {
                    new OracleParameter("KULLANICIID", istek.KullaniciId),
                    new OracleParameter("LINKID", istek.LinkNo),
                    new OracleParameter("SERVISKULLANICIID", cl.ServisKullaniciId)
                };
                // ExecuteNonQuery's count of changed rows decides the path: 0 means this user has
                // no mobile row yet. Otherwise the row gets the last-save user, time and link.
                if (VtIslem.ExecuteNonQuery(@"UPDATE SERVISKULLANICIMOBIL SET SONKAYITKULLANICIID = :KULLANICIID, SONKAYITTARIHI = SYSDATE, LINKID = :LINKID
                                            WHERE SERVISKULLANICIID = :SERVISKULLANICIID", Param(), istek.KurumKod) == 0)
                {
                    // The new ID is MAX(ID)+1, read inside the insert. On an empty table NVL gives
                    // 0, so the first ID is 1; with IDs 1 to 7 present it is 8.
                    VtIslem.ExecuteNonQuery(@"INSERT INTO SERVISKULLANICIMOBIL (ID, ILKKAYITKULLANICIID, ILKKAYITTARIHI, LINKID, SERVISKULLANICIID)
                                            VALUES ((SELECT NVL(MAX(ID),0)+1 FROM SERVISKULLANICIMOBIL), :KULLANICIID, SYSDATE, :LINKID, :SERVISKULLANICIID)", Param(), istek.KurumKod);
                }
                // cl is replaced by the reread object, so only ServisKullaniciId and Id come back,
                // not other fields the caller set.
                cl = OkuKey(cl.ServisKullaniciId, istek.KurumKod);
            }
            catch (Exception ex)
            {
                // If OkuKey itself failed, cl is still the caller's object, and it returns with
                // the message.
                cl.SonucAciklama = ex.Message;
            }
            return cl;
        }
    }
}
