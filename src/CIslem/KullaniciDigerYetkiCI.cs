/*
 * Manages a user's per-company access list and exports accounting data by year.
 * KullaniciFirmaYetkiYaz replaces every KUL_DIGER_YETKI row of one type and user with the entries
 * that carry a positive Yetki. KullaniciFirmaYetkiOku reads those rows back, together with the
 * user's full-access flag from SERVISKULLANICI. KullanicilariOku and FirmaOku supply the user and
 * company lists those two work against. DataAktar, TabloIsimleriAktar and TabloAktar act only for
 * user ID 1 and share one rule: a table with an ISLEMYILI column is filtered on it, BRD_TAHAKKUK
 * and MUH_EXTRE_DETAY are filtered through a joined source, and any other table is taken whole.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Lina.Common;
using ValleLio.Lib.CLib;
using ValleLio.Lib.Vt;
using ValleLio.WS.Vt;

namespace ValleLio.WS.CIslem
{
    /// <summary>
    /// Holds no fields. Every method passes the institution code to each database call, so one
    /// instance can serve any institution.
    /// </summary>
    public class KullaniciDigerYetkiCI
    {
        /// <summary>
        /// Writes the list as delete-then-insert. The user's existing rows of type pTip are removed
        /// first, so companies left out of yetki, or given a Yetki of 0 or less, end up without a
        /// row. basarili is never changed, so the method returns true whenever it completes.
        /// </summary>
        public bool KullaniciFirmaYetkiYaz(List<KullaniciDigerYetkiCL> yetki, int pTip, long pFirmaKullaniciID, int pTamYetki,
            long pKullanici, DateTime? pKayitTarihi, string kurumKod)
        {
            bool basarili = true;
            bool kayitVar = false;
            long id = 0;

            // Runs before any insert. With an empty yetki only this delete runs, which leaves the
            // user with no rows of this type and leaves the full-access flag as it was.
            VtIslem.ExecuteNonQuery(@"DELETE FROM KUL_DIGER_YETKI WHERE TIP=" + SqlVtIslem.SqlKolonEkle(pTip) + " AND KULLANICIID=" +
                SqlVtIslem.SqlKolonEkle(pFirmaKullaniciID), kurumKod);

            foreach (KullaniciDigerYetkiCL r in yetki)
            {
                // Only positive Yetki values create a row. For example, entries with Yetki 1, 0
                // and 2 produce two rows.
                if (r.Yetki > 0)
                {
                    LinaIdReturn idR = new LinaIdReturn();

                    // Obtains the new ID through VtLinaId, passing TIP and KULLANICIID as column
                    // values. The UPDATE that follows fills FIRMAID and the first-record user and
                    // date on the row with that ID.
                    id = VtIslem.VtLinaId("KUL_DIGER_YETKI", new LinaColumn() { ColAd = "ID", ColValue = 0 }, GalvarexIdIslemTuru.IdArttirKeyYok,
                        new List<LinaColumn>()
                        {
                            new LinaColumn() { ColAd = "TIP", ColValue = pTip },
                            new LinaColumn() { ColAd = "KULLANICIID", ColValue = pFirmaKullaniciID }
                        }, null, kurumKod).PkValue;

                    VtIslem.ExecuteNonQuery(@"UPDATE KUL_DIGER_YETKI SET 
                                      FIRMAID = " + SqlVtIslem.SqlKolonEkle(r.FirmaID) + @",
                                      ILKKAYITKULLANICIID = " + SqlVtIslem.SqlKolonEkle(pKullanici) + @", 
                                      ILKKAYITTARIHI = " + SqlVtIslem.SqlKolonEkle(pKayitTarihi) + @"
                                     WHERE ID =" + SqlVtIslem.SqlKolonEkle(id), kurumKod);

                    kayitVar = true;
                }
            }

            // Once at least one company has been written, the user's FIRMALISTESITAMYETKI is set
            // to 0, so a company list and the full-access flag are not both left on. This method
            // only clears the flag; it never sets it.
            if (kayitVar)
            {
                VtIslem.ExecuteNonQuery(@"UPDATE SERVISKULLANICI SET FIRMALISTESITAMYETKI =0 WHERE ID=" + SqlVtIslem.SqlKolonEkle(pFirmaKullaniciID), kurumKod);
            }


            return basarili;
        }
        /// <summary>
        /// Returns the FIRMAID rows of the given type plus an added TAMYETKI column, which stays
        /// empty on those rows. When the user's FIRMALISTESITAMYETKI is positive, one more row is
        /// appended with FIRMAID 0 and TAMYETKI holding that value. For example, companies 5 and 7
        /// with flag 1 give the rows (5, empty), (7, empty) and (0, 1).
        /// </summary>
        public DataTable KullaniciFirmaYetkiOku(int pTip, long pKullaniciID, string kurumKod)
        {
            DataTable dt = new DataTable("YETKI");

            int tamYetki = 0;
            dt = VtIslem.ExecuteReader(@"SELECT FIRMAID FROM KUL_DIGER_YETKI WHERE TIP=" + SqlVtIslem.SqlKolonEkle(pTip) +
                " AND KULLANICIID=" + SqlVtIslem.SqlKolonEkle(pKullaniciID), kurumKod);
            // ExecuteReader returns a new table that replaces the one created above, so the name
            // has to be set again.
            dt.TableName = "YETKI";

            dt.Columns.Add("TAMYETKI", typeof(int));

            tamYetki = ObjeDonustur.LinaInt(VtIslem.ExecuteScalar(@"SELECT FIRMALISTESITAMYETKI FROM SERVISKULLANICI WHERE ID=" + SqlVtIslem.SqlKolonEkle(pKullaniciID), kurumKod));

            if (tamYetki > 0)
            {
                dt.Rows.Add(new object[] { 0, tamYetki });
            }

            return dt;
        }
        /// <summary>
        /// Lists users whose KILITLI is 0, leaving out the one with code ADMIN, sorted by name.
        /// FIRMALISTESITAMYETKI comes along so a caller can see each user's full-access flag.
        /// </summary>
        public DataTable KullanicilariOku(string kurumKod)
        {
            DataTable dt = new DataTable("KULLANICI");

            dt = VtIslem.ExecuteReader(@"SELECT ID, KODU, ADI, FIRMALISTESITAMYETKI FROM SERVISKULLANICI WHERE KILITLI=0 AND KODU!='ADMIN' ORDER BY ADI", kurumKod);
            dt.TableName = "KULLANICI";

            return dt;
        }
        /// <summary>
        /// Reads all companies, cancelled ones included, and shows MUHASEBEBEYANSEKLI as text: 1
        /// gives BİLANÇO, 2 gives İŞLETME, and any other value gives NULL because the CASE has no
        /// ELSE. Rows are grouped by that type, then ordered by title and name.
        /// </summary>
        public DataTable FirmaOku(string kurumKod)
        {
            DataTable dt = new DataTable("FIRMA");

            dt = VtIslem.ExecuteReader(@"SELECT ID, UNVANI, ADI, IPTAL, CASE MUHASEBEBEYANSEKLI WHEN 1 THEN 'BİLANÇO' WHEN 2 THEN 'İŞLETME' END AS MUHASEBEBEYANSEKLIADI 
                     FROM MUH_TANITIM_FIRMA ORDER BY MUHASEBEBEYANSEKLI, UNVANI, ADI", kurumKod);
            dt.TableName = "FIRMA";

            return dt;
        }

        /// <summary>
        /// Builds one DataSet that holds the year's data of every selected table, each named after
        /// its table. A caller other than user ID 1 gets an empty DataSet named DATASET.
        /// </summary>
        public DataSet DataAktar(int nIslemYili, long KullaniciID, string kurumKod)
        {
            string SqlString = "";
            DataSet ds = new DataSet();
            ds.DataSetName = "DATASET";

            if (KullaniciID == 1)
            {
                // Tables come from dba_tables for the owner named by kurumKod. Names beginning
                // with SERVIS and the three listed tables are skipped.
                foreach (DataRow r in VtIslem.ExecuteReader(@"SELECT 
                         TABLE_NAME FROM dba_tables 
                         WHERE OWNER=" + SqlVtIslem.SqlKolonEkle(kurumKod) + @" AND
                               SUBSTR(TABLE_NAME,1,6) !='SERVIS' AND
                               TABLE_NAME NOT IN('MUH_FIS_BASLIK_IPTAL', 'MUH_FIS_DETAY_IPTAL', 'MUH_HESAP_TOPLAM')",
                        kurumKod).Rows)
                {
                    SqlString = ObjeDonustur.LinaString(r["TABLE_NAME"]);

                    DataTable dt = null;
                    // A positive column_Id from User_Tab_COLUMNS means the table has an ISLEMYILI
                    // column, and its rows are then filtered to nIslemYili.
                    if (ObjeDonustur.LinaInt(VtIslem.ExecuteScalar(@"Select column_Id FROM User_Tab_COLUMNS WHERE Table_Name =" + SqlVtIslem.SqlKolonEkle(SqlString)
                        + @" AND Column_Name = 'ISLEMYILI' ", kurumKod)) > 0)
                    {
                        dt = VtIslem.ExecuteReader(@"SELECT * FROM " + SqlString + " WHERE ISLEMYILI = " + SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(nIslemYili)), kurumKod);
                        // Tables with no matching rows are not added, so the DataSet holds only
                        // tables that returned data.
                        if (dt.Rows.Count > 0)
                        {
                            dt.TableName = SqlString;
                            ds.Tables.Add(dt);
                        }
                    }
                    else
                    {
                        bool devamEt = true;
                        if (SqlString == "BRD_TAHAKKUK")
                        {
                            // BRD_TAHAKKUK takes its year from V_BORDRO_TAHAKKUK by PUANTAJID.
                            // Because the WHERE tests BT.ISLEMYILI, rows with no match in the view
                            // are dropped, so only matched rows come back despite the LEFT JOIN.
                            dt = VtIslem.ExecuteReader(@"SELECT T.* FROM BRD_TAHAKKUK T LEFT JOIN V_BORDRO_TAHAKKUK BT ON T.PUANTAJID=BT.PUANTAJID WHERE BT.ISLEMYILI="
                                + SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(nIslemYili)), kurumKod);
                            if (dt.Rows.Count > 0)
                            {
                                dt.TableName = SqlString;
                                ds.Tables.Add(dt);
                            }
                            devamEt = false;
                        }
                        else if (SqlString == "MUH_EXTRE_DETAY")
                        {
                            // MUH_EXTRE_DETAY rows take the year of their MUH_EXTRE_BASLIK header,
                            // joined through EXTREBASLIKID.
                            dt = VtIslem.ExecuteReader(@"SELECT D.* FROM MUH_EXTRE_BASLIK B JOIN MUH_EXTRE_DETAY D ON D.EXTREBASLIKID=B.ID WHERE B.ISLEMYILI="
                                + SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(nIslemYili)), kurumKod);
                            if (dt.Rows.Count > 0)
                            {
                                dt.TableName = SqlString;
                                ds.Tables.Add(dt);
                            }
                            devamEt = false;
                        }

                        // Any other table without ISLEMYILI is read in full, whatever the year.
                        if (devamEt)
                        {
                            dt = VtIslem.ExecuteReader(@"select * from " + SqlString, kurumKod);
                            if (dt.Rows.Count > 0)
                            {
                                dt.TableName = SqlString;
                                ds.Tables.Add(dt);
                            }
                        }
                    }
                }
            }
            return ds;
        }
        /// <summary>
        /// Counts, for user ID 1, the rows each selected table would give for the year, and returns
        /// one row per table that has any, in a table named TUMTABLOLAR. Other callers get null. It
        /// uses the same table list and filters as DataAktar, with MUH_KURUMLARVERGISI also
        /// excluded, so a name listed here can be passed to TabloAktar.
        /// </summary>
        public DataTable TabloIsimleriAktar(int nIslemYili, long KullaniciID, string kurumKod)
        {
            DataTable dtTumTablolar = null;
            string sqlCumle = "";
            string sqlTabloIsmi = "";
            if (KullaniciID == 1)
            {
                sqlCumle = @"SELECT TABLE_NAME
                         FROM dba_tables 
                         WHERE OWNER=" + SqlVtIslem.SqlKolonEkle(kurumKod) + @" AND
                               SUBSTR(TABLE_NAME,1,6) !='SERVIS' AND
                               TABLE_NAME NOT IN('MUH_FIS_BASLIK_IPTAL', 'MUH_FIS_DETAY_IPTAL', 'MUH_HESAP_TOPLAM', 'MUH_KURUMLARVERGISI')";

                dtTumTablolar = VtIslem.ExecuteReader(sqlCumle, kurumKod);
                dtTumTablolar.TableName = "TUMTABLOLAR";

                // GELENSATIRSAYISI receives the count below. SATIRSAYISI and INSERTTABLENAME are
                // added empty and are not filled in this method.
                dtTumTablolar.Columns.Add("GELENSATIRSAYISI", typeof(long));
                dtTumTablolar.Columns.Add("SATIRSAYISI", typeof(long));
                dtTumTablolar.Columns.Add("INSERTTABLENAME", typeof(string));

                foreach (DataRow dr in dtTumTablolar.Rows)
                {
                    sqlTabloIsmi = ObjeDonustur.LinaString(dr["TABLE_NAME"]);

                    sqlCumle = @"Select column_Id FROM User_Tab_COLUMNS WHERE Table_Name =" + SqlVtIslem.SqlKolonEkle(sqlTabloIsmi)
                        + @" AND Column_Name = 'ISLEMYILI' ";
                    if (ObjeDonustur.LinaInt(VtIslem.ExecuteScalar(sqlCumle, kurumKod)) > 0)
                    {
                        sqlCumle = @"SELECT COUNT(*) FROM " + sqlTabloIsmi + " WHERE ISLEMYILI = " + SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(nIslemYili));
                        dr["GELENSATIRSAYISI"] = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar(sqlCumle, kurumKod));
                    }
                    else
                    {
                        bool devamEt = true;
                        if (sqlTabloIsmi == "BRD_TAHAKKUK")
                        {
                            // Counts with the same join and year test as the BRD_TAHAKKUK read in
                            // DataAktar, so the count matches what DataAktar or TabloAktar return
                            // for this table.
                            sqlCumle = @"SELECT COUNT(*) FROM BRD_TAHAKKUK T LEFT JOIN V_BORDRO_TAHAKKUK BT ON T.PUANTAJID=BT.PUANTAJID WHERE BT.ISLEMYILI="
                                + SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(nIslemYili));
                            dr["GELENSATIRSAYISI"] = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar(sqlCumle, kurumKod));
                            devamEt = false;
                        }
                        else if (sqlTabloIsmi == "MUH_EXTRE_DETAY")
                        {
                            sqlCumle = @"SELECT COUNT(*) FROM MUH_EXTRE_BASLIK B JOIN MUH_EXTRE_DETAY D ON D.EXTREBASLIKID=B.ID WHERE B.ISLEMYILI="
                                + SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(nIslemYili));
                            dr["GELENSATIRSAYISI"] = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar(sqlCumle, kurumKod));
                            devamEt = false;
                        }

                        if (devamEt)
                        {
                            sqlCumle = @"select COUNT(*) from " + sqlTabloIsmi;
                            dr["GELENSATIRSAYISI"] = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar(sqlCumle, kurumKod));
                        }
                    }
                }
            }

            // Every branch above sets GELENSATIRSAYISI, so each row is judged here. Rows with a
            // count of 0 or less are deleted, and AcceptChanges commits the deletions so that only
            // tables with data remain. For example, counts 12, 0 and 3 leave two rows.
            if (dtTumTablolar != null)
            {
                foreach (DataRow dr in dtTumTablolar.Rows)
                {
                    if (ObjeDonustur.LinaLong(dr["GELENSATIRSAYISI"]) <= 0)
                    {
                        dr.Delete();
                    }
                }
                dtTumTablolar.AcceptChanges();
            }

            return dtTumTablolar;
        }
        /// <summary>
        /// Returns one table's rows for the year, named after the table, under the same filters as
        /// DataAktar, but an empty result is still returned. It returns null unless the caller is
        /// user ID 1 and pTabloismi is non-empty and made only of letters, digits, _, $ and #; a
        /// name such as A-B gets null.
        /// </summary>
        public DataTable TabloAktar(int nIslemYili, string pTabloismi, long KullaniciID, string kurumKod)
        {
            DataTable dt = null;
            if (KullaniciID == 1 && !string.IsNullOrEmpty(pTabloismi) && Regex.IsMatch(pTabloismi, "^[A-Za-z0-9_$#]+$"))
            {
                if (ObjeDonustur.LinaInt(VtIslem.ExecuteScalar(@"Select column_Id FROM User_Tab_COLUMNS WHERE Table_Name ="
                    + SqlVtIslem.SqlKolonEkle(pTabloismi) + @" AND Column_Name = 'ISLEMYILI' ", kurumKod)) > 0)
                {
                    dt = VtIslem.ExecuteReader(@"SELECT /* + PARALLEL */ * FROM " + pTabloismi + " WHERE ISLEMYILI = " + SqlVtIslem.SqlKolonEkle(nIslemYili), kurumKod);
                    dt.TableName = pTabloismi;
                }
                else
                {
                    bool devamEt = true;
                    // The two special tables are matched by exact upper-case name, so a
                    // differently cased name falls through to the full read below.
                    if (pTabloismi == "BRD_TAHAKKUK")
                    {
                        dt = VtIslem.ExecuteReader(@"SELECT /* + PARALLEL */ T.* FROM BRD_TAHAKKUK T LEFT JOIN V_BORDRO_TAHAKKUK BT ON T.PUANTAJID=BT.PUANTAJID WHERE BT.ISLEMYILI="
                            + SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(nIslemYili)), kurumKod);
                        dt.TableName = pTabloismi;
                        devamEt = false;
                    }
                    else if (pTabloismi == "MUH_EXTRE_DETAY")
                    {
                        dt = VtIslem.ExecuteReader(@"SELECT /* + PARALLEL */ D.* FROM MUH_EXTRE_BASLIK B JOIN MUH_EXTRE_DETAY D ON D.EXTREBASLIKID=B.ID WHERE B.ISLEMYILI="
                            + SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(nIslemYili)), kurumKod);
                        dt.TableName = pTabloismi;
                        devamEt = false;
                    }

                    // Other tables without ISLEMYILI are returned whole.
                    if (devamEt)
                    {
                        dt = VtIslem.ExecuteReader("select /* + PARALLEL */ * from " + pTabloismi, kurumKod);
                        dt.TableName = pTabloismi;
                    }
                }
            }
            return dt;
        }
    }
}
