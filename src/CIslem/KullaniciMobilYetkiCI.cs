/*
 * Reads and saves mobile menu rights, one row per user and menu. KullaniciYetkiTable returns one
 * user's rows ordered by menu. Kayit upserts a batch keyed on the pair SERVISKULLANICIID and
 * MOBMENUID, and new rows get MAX(ID)+1. It stops at the first exception and reports only its
 * message.
 */
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;
using ValleLio.WS.Vt;
using Oracle.DataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;

namespace ValleLio.WS.CIslem
{
    /// <summary>
    /// A mobile user's menu rights (SERVISKULLANICIMOBILYETKI), one row per user and menu.
    /// </summary>
    public class KullaniciMobilYetkiCI
    {
        public DataTable KullaniciYetkiTable(long kullaniciId, string kurumKod)
        {
            // A user with no rights gives an empty table, not an error.
            DataTable dt = VtIslem.ExecuteReader(@"SELECT ID, SERVISKULLANICIID, MOBMENUID, DURUM, YETKI
                                            FROM SERVISKULLANICIMOBILYETKI
                                            WHERE SERVISKULLANICIID = :SERVISKULLANICIID
                                            ORDER BY MOBMENUID", new List<OracleParameter> { new OracleParameter("SERVISKULLANICIID", kullaniciId) }, kurumKod);
            dt.TableName = "SERVISKULLANICIMOBILYETKI";
            return dt;
        }

        /// <summary>
        /// Updates each right by user and menu or adds it; SonucAciklama carries the first error,
        /// empty on success.
        /// </summary>
        public KullaniciMobilYetkiCL Kayit(List<KullaniciMobilYetkiCL> list, ServisIstek istek)
        {
            // sonuc is a new object that only carries the result text.
            KullaniciMobilYetkiCL sonuc = new KullaniciMobilYetkiCL();
            try
            {
                // Each item names its own user, so one batch can hold rights for several users.
                foreach (KullaniciMobilYetkiCL yetki in list)
                {
                    // A new parameter list is built for each statement, from the current item and
                    // the request's user and link.
                    List<OracleParameter> Param() => new List<OracleParameter>
                    {
                        new OracleParameter("DURUM", yetki.Durum),
                        new OracleParameter("YETKI", yetki.Yetki),
                        new OracleParameter("KULLANICIID", istek.KullaniciId),
                        new OracleParameter("LINKID", istek.LinkNo),
                        new OracleParameter("SERVISKULLANICIID", yetki.ServisKullaniciId),
                        new OracleParameter("MOBMENUID", yetki.MobMenuId)
                    };
                    // Matching on both user and menu keeps one row per pair. A count of 0 sends
                    // this item to the INSERT.
                    if (VtIslem.ExecuteNonQuery(@"UPDATE SERVISKULLANICIMOBILYETKI SET DURUM = :DURUM, YETKI = :YETKI,
                                            SONKAYITKULLANICIID = :KULLANICIID, SONKAYITTARIHI = SYSDATE, LINKID = :LINKID
                                            WHERE SERVISKULLANICIID = :SERVISKULLANICIID AND MOBMENUID = :MOBMENUID", Param(), istek.KurumKod) == 0)
                    {
                        // The ID is MAX(ID)+1, computed inside the insert; on an empty table NVL
                        // makes the first ID 1.
                        VtIslem.ExecuteNonQuery(@"INSERT INTO SERVISKULLANICIMOBILYETKI (ID, DURUM, YETKI, ILKKAYITKULLANICIID, ILKKAYITTARIHI, LINKID, SERVISKULLANICIID, MOBMENUID)
                                            VALUES ((SELECT NVL(MAX(ID),0)+1 FROM SERVISKULLANICIMOBILYETKI), :DURUM, :YETKI,
                                            :KULLANICIID, SYSDATE, :LINKID, :SERVISKULLANICIID, :MOBMENUID)", Param(), istek.KurumKod);
                    }
                }
            }
            catch (Exception ex)
            {
                // Rights saved before the failing item stay as written by this method.
                sonuc.SonucAciklama = ex.Message;
            }
            return sonuc;
        }
    }
}
