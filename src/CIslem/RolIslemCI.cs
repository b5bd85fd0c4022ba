/*
 * Reads and writes roles kept in SERVISGRUPAD and their permission rows kept in
 * SERVISGRUPYETKILERI, with every query sent through VtIslem to the database chosen by kurumKod.
 * RolGetir joins one role row from RolCek with the ordered permission list from Yetki, and Roller
 * lists every role. YetkiSecimListesi builds the pool of things a role can be granted: other roles
 * plus the objects of licensed modules. RolYaz inserts or updates a role depending on whether its
 * Id is zero. YetkiYaz runs SQL built by the caller, and YetkiSil removes a role together with the
 * rows that point at it.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lina.Common;
using ValleLio.Lib.CLib;
using ValleLio.Lib.Vt;
using ValleLio.WS.Vt;

using Oracle.DataAccess.Client;

namespace ValleLio.WS.CIslem
{
    public class RolIslemCI
    {
        /// <summary>
        /// Returns one RolCL per SERVISGRUPAD row with no filter and no ORDER BY, so the order is
        /// whatever the database gives; an empty table gives an empty list.
        /// </summary>
        internal static List<RolCL> Roller(string kurumKod)
        {
            DataTable dt = VtIslem.ExecuteReader("SELECT ID,AD,ACIKLAMA FROM SERVISGRUPAD", kurumKod);
            List<RolCL> cList = new List<RolCL>();
            foreach (DataRow dr in dt.Rows)
            {
                RolCL cl = new RolCL();
                cl.Id = ObjeDonustur.LinaInt(dr["ID"]);
                cl.Ad = dr["AD"].ToString();
                cl.Aciklama = dr["ACIKLAMA"].ToString();
                cList.Add(cl);
            }
            return cList;
        }
        #region CariGetir

        /// <summary>
        /// Loads one role by id, but a fresh RolCL is returned even when no row matches, so a
        /// missing id yields a default object (Id 0, null strings) rather than null; if several
        /// rows matched, the last one read would win.
        /// </summary>
        private static RolCL RolCek(long rolId, string kurumKod)
        {
            DataTable dtCurAcc =
                   VtIslem.ExecuteReader("SELECT ID,AD,ACIKLAMA FROM SERVISGRUPAD WHERE ID =" + rolId.ToString(),
                       kurumKod);

            RolCL cl = new RolCL();
            foreach (DataRow row in dtCurAcc.Rows)
            {
                cl.Id = ObjeDonustur.LinaInt(row["ID"]);
                cl.Ad = row["AD"].ToString();
                cl.Aciklama = row["ACIKLAMA"].ToString();
            }
            return cl;

        }

        /// <summary>
        /// Loads the permission rows whose GRUPID is rolId. Rows with TURID 1–5 point at
        /// SERVISLINANESNE objects and take their sort keys and name from the FN_ functions and the
        /// joined row. TURID 6 rows point at another SERVISGRUPAD role, shown as its AD in square
        /// brackets, with both sort keys set to 0. Any other TURID gets null for PSIRANO, SIRANO
        /// and FULLAD.
        /// </summary>
        private static List<RolYetkiCL> Yetki(long rolId, string kurumKod)
        {
            DataTable dtCurAcc =
                   VtIslem.ExecuteReader(string.Format(
                                            @"SELECT Y.ID,Y.GRUPID,Y.TURID,Y.YETKIID,Y.YETKI,Y.YETKI1,
                                            CASE
                                            WHEN Y.TURID IN (1,2,3,4,5) THEN FN_YETKISIRANO(Y.YETKIID)
                                            WHEN Y.TURID = 6 THEN 0
                                            END AS PSIRANO,
                                            CASE
                                            WHEN Y.TURID IN (1,2,3,4,5) THEN N.SIRANO
                                            WHEN Y.TURID = 6 THEN 0
                                            END AS SIRANO,
                                            CASE
                                            WHEN Y.TURID IN (1,2,3,4,5) THEN FN_SERVISLINANESNEFULLAD(Y.YETKIID)
                                            WHEN Y.TURID = 6 THEN (SELECT '['|| Ad || ']' FROM SERVISGRUPAD WHERE ID = Y.YETKIID)    
                                            END AS FULLAD
                                            FROM SERVISGRUPYETKILERI Y
                                            LEFT JOIN SERVISLINANESNE N ON Y.TURID IN (1,2,3,4,5) AND  Y.YETKIID = N.ID
                                            WHERE Y.GRUPID = {0}
                                            ORDER BY PSIRANO,SIRANO,ID", rolId), kurumKod);

            List<RolYetkiCL> cLst = new List<RolYetkiCL>();

            foreach (DataRow row in dtCurAcc.Rows)
            {
                RolYetkiCL cl = new RolYetkiCL();
                cl.Id = ObjeDonustur.LinaLong(row["ID"]);
                cl.GrupId = ObjeDonustur.LinaInt(row["GRUPID"]);
                cl.TurId = ObjeDonustur.LinaInt(row["TURID"]);
                cl.YetkiId = ObjeDonustur.LinaLong(row["YETKIID"]);
                // YETKI and YETKI1 stay null when the column is DBNull, so a missing value is kept
                // apart from 0.
                cl.Yetki = row["YETKI"] == DBNull.Value ? (short?)null : ObjeDonustur.LinaShort(row["YETKI"]);
                cl.Yetki1 = row["YETKI1"] == DBNull.Value ? (short?)null : ObjeDonustur.LinaShort(row["YETKI1"]);
                // FULLAD is DBNull for a TURID outside 1–6, and ToString on DBNull gives an empty
                // string.
                cl.FullAd = row["FULLAD"].ToString();

                cLst.Add(cl);
            }
            return cLst;

        }

        /// <summary>
        /// Only rol.Id is read from the argument; Rol in the result is re-read from the table, so
        /// Ad and Aciklama passed in by the caller play no part.
        /// </summary>
        internal static RolYetkilerimCL RolGetir(RolCL rol, string kurumKod)
        {
            RolYetkilerimCL cl = new RolYetkilerimCL();
            cl.Rol = RolCek(rol.Id, kurumKod);
            cl.RolYetki = Yetki(rol.Id, kurumKod);
            return cl;

        }
        #endregion CariGetir
        #region YetkiListesi

        /// <summary>
        /// Candidates are every role except rolId itself, each tagged TURID 6 with PARENTID 0,
        /// followed by SERVISLINANESNE objects whose module appears in YONETICI.MODUL for the
        /// customer with this licence code, leaving out four fixed module ids. Leaving out rolId
        /// means a role is never offered as a grant on itself. For object rows the AD column
        /// carries N.ACIKLAMA.
        /// </summary>
        internal static List<RolYetkiSecCL> YetkiSecimListesi(int rolId, string kurumKod)
        {
            DataTable dtCurAcc =
                   VtIslem.ExecuteReader(
                      string.Format(
                      @"SELECT ID,0 PARENTID,6 TURID,AD
                                        FROM SERVISGRUPAD
                                        WHERE ID <> {0}
                                        UNION ALL
                                        SELECT N.ID,N.PARENTID,N.TURID,N.ACIKLAMA 
                                        FROM SERVISLINANESNE N
                                        WHERE N.ID IN (
                                        SELECT ID FROM V_SERVISLINANESNE WHERE MODULID IN (
                                         SELECT L.MODULID FROM YONETICI.MODUL L
                                         LEFT JOIN YONETICI.MUSTERI M ON L.MUSTERIID = M.ID
                                         WHERE M.LISANSKODU = {1} AND L.MODULID NOT IN(888,900,998,999) ) )", rolId, SqlVtIslem.SqlKolonEkle(kurumKod)), kurumKod);

            List<RolYetkiSecCL> cLst = new List<RolYetkiSecCL>();

            foreach (DataRow row in dtCurAcc.Rows)
            {
                RolYetkiSecCL cl = new RolYetkiSecCL();
                cl.Id = ObjeDonustur.LinaLong(row["ID"]);
                cl.ParentId = ObjeDonustur.LinaLong(row["PARENTID"]);
                cl.TurId = ObjeDonustur.LinaInt(row["TURID"]);
                cl.Ad = row["AD"].ToString();
                cLst.Add(cl);
            }
            return cLst;

        }

        #endregion YetkiListesi
        #region Yaz

        /// <summary>
        /// An Id of 0 marks a new role; any other value is treated as an existing row to update.
        /// </summary>
        internal static int RolYaz(RolCL rol, string kurumKod)
        {
            int key = rol.Id;

            if (key == 0)
            {
                // VtLinaId inserts AD and ACIKLAMA with a generated ID and returns it through
                // PkValue, which is cast to int and returned to the caller.
                key =
                    (int)VtIslem.VtLinaId("SERVISGRUPAD", new LinaColumn { ColAd = "ID", ColValue = 0 },
                                           GalvarexIdIslemTuru.IdArttirKeyYok, null,
                                           new List<LinaColumn>
                                               {
                                                   new LinaColumn {ColAd = "AD", ColValue = rol.Ad},
                                                   new LinaColumn {ColAd = "ACIKLAMA", ColValue = rol.Aciklama}
                                               }, kurumKod).PkValue;

            }
            else
            {
                // The Id stays unchanged and is returned as is; an Id with no matching row updates
                // nothing and is still returned.
                VtIslem.ExecuteNonQuery(string.Format("UPDATE SERVISGRUPAD SET AD = {1} ,ACIKLAMA = {2} WHERE ID = {0}", rol.Id, SqlVtIslem.SqlKolonEkle(rol.Ad), SqlVtIslem.SqlKolonEkle(rol.Aciklama)), kurumKod);
            }
            return key;
        }

        /// <summary>
        /// Runs the statement exactly as given on the kurumKod database; writing the permission SQL
        /// is left to the caller.
        /// </summary>
        internal static void YetkiYaz(string sql, string kurumKod)
        {

            VtIslem.ExecuteNonQuery(sql, kurumKod);
        }



        #endregion Yaz
        #region Sil

        /// <summary>
        /// Deletes in one anonymous PL/SQL block and in this order: user permissions that grant
        /// this role as a TURID 6 entry, then the role's own permission rows, then the role row
        /// itself.
        /// </summary>
        internal static void YetkiSil(RolCL rol, string kurumKod)
        {
            VtIslem.ExecuteNonQuery(string.Format(
                                         @"BEGIN
                                          DELETE SERVISKULLANICIYETKILERI WHERE TURID = 6 AND YETKIID = {0};
                                          DELETE SERVISGRUPYETKILERI WHERE GRUPID = {0};
                                          DELETE SERVISGRUPAD WHERE ID = {0};
                                          END;", rol.Id), kurumKod);

        }

        #endregion Sil



    }
}
