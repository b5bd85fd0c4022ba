/*
 * Builds user activity reports over a date range from two sources. Login entries come from
 * KULLANICI_LOG, read under the code YONETICI and filtered by LISANSKODU equal to the institution
 * code. Record counts come from the institution's own code, where each of five tables is counted
 * by ILKKAYITKULLANICIID and ILKKAYITTARIHI. KullaniciLog summarises every user,
 * KullaniciLogHareket breaks one user down by day, and both add a TOPLAM column in code that sums
 * the five counts.
 */
using System.Data;
using Lina.Common;
using ValleLio.Lib.CLib;
using ValleLio.Lib.Vt;
using ValleLio.WS.Vt;

namespace ValleLio.WS.CRapor
{
    public class RaporCI
    {
        /// <summary>
        /// Returns a DataSet named DATA holding KULLANICILAR and KULLANICIKAYITHAREKET. If either
        /// date fails LinaIsDate or kurumkod is empty, the DataSet comes back with no tables. The
        /// single &amp; evaluates all three checks every time.
        /// </summary>
        public DataSet KullaniciLog(RaporCL rapor, string kurumkod)
        {
            DataSet ds = new DataSet();
            ds.DataSetName = "DATA";

            if (ObjeDonustur.LinaIsDate(rapor.BslTarih) & ObjeDonustur.LinaIsDate(rapor.BtsTarih) & kurumkod != "")
            {
                // Gives one row per user with the latest login TARIH inside the range. BETWEEN
                // includes both ends, and entries with KULLANICIID 0 or less are left out.
                DataTable dt = VtIslem.ExecuteReader(@"SELECT KULLANICIID, KULLANICIADI, MAX(TARIH) AS SONGIRISTARIHI
                                FROM KULLANICI_LOG 
                                WHERE LISANSKODU = " + SqlVtIslem.SqlKolonEkle(kurumkod) + @" AND
                                      TARIH BETWEEN " + SqlVtIslem.SqlKolonEkle(rapor.BslTarih) + " AND " + SqlVtIslem.SqlKolonEkle(rapor.BtsTarih) + @" AND
                                      KULLANICIID>0
                                GROUP BY KULLANICIID, KULLANICIADI
                                ORDER BY KULLANICIADI", "YONETICI");
                dt.TableName = "KULLANICILAR";
                ds.Tables.Add(dt);

                // ExecuteReader returns a new table that replaces this one, so TableName is set
                // again after the query.
                DataTable dtKayit = new DataTable();
                dtKayit.TableName = "KULLANICIKAYITHAREKET";
                // Each UNION ALL branch counts the rows of one table per creating user and puts
                // zero in the other four columns, and the outer GROUP BY adds them up. For
                // example, a user with 3 MUH_FIS_DETAY rows and 2 MUH_ISLETME_EVRAKGIRISI rows
                // gets BILANCO 3 and ISLETME 2. The LEFT JOIN keeps users missing from
                // SERVISKULLANICI, with ADI empty.
                dtKayit = VtIslem.ExecuteReader(@"SELECT XX.ADI, XX.KULLANICIID, SUM(XX.BILANCO) AS BILANCO, SUM(XX.ISLETME) AS ISLETME,
                                SUM(XX.PERSONEL) AS PERSONEL, SUM(XX.PUANTAJ) AS PUANTAJ, SUM(XX.TAHAKKUK) AS TAHAKKUK
                         FROM(
                         SELECT X.KULLANICIID, X.BILANCO, X.ISLETME, X.PERSONEL, X.PUANTAJ, X.TAHAKKUK, K.ADI
                         FROM(
                         SELECT KULLANICIID, BILANCO, ISLETME, PERSONEL, PUANTAJ, TAHAKKUK
                            FROM(
                            SELECT ILKKAYITKULLANICIID AS KULLANICIID, COUNT(ID) AS BILANCO, 0 AS ISLETME, 0 AS PERSONEL, 0 AS PUANTAJ, 0 AS TAHAKKUK
                            FROM MUH_FIS_DETAY
                            WHERE 
                                  ILKKAYITTARIHI BETWEEN " + SqlVtIslem.SqlKolonEkle(rapor.BslTarih) + " AND " + SqlVtIslem.SqlKolonEkle(rapor.BtsTarih) + @"
                                   GROUP BY ILKKAYITKULLANICIID
                            UNION ALL
                            SELECT ILKKAYITKULLANICIID AS KULLANICIID, 0 AS BILANCO,  COUNT(ID) AS ISLETME, 0 AS PERSONEL, 0 AS PUANTAJ, 0 AS TAHAKKUK
                            FROM MUH_ISLETME_EVRAKGIRISI
                            WHERE 
                                  ILKKAYITTARIHI BETWEEN " + SqlVtIslem.SqlKolonEkle(rapor.BslTarih) + " AND " + SqlVtIslem.SqlKolonEkle(rapor.BtsTarih) + @"
                                   GROUP BY ILKKAYITKULLANICIID
                            UNION ALL
                            SELECT ILKKAYITKULLANICIID AS KULLANICIID, 0 AS BILANCO,  0 AS ISLETME, COUNT(ID) AS PERSONEL, 0 AS PUANTAJ, 0 AS TAHAKKUK
                            FROM PER_PERSONEL_TANITIMI
                            WHERE 
                                  ILKKAYITTARIHI BETWEEN " + SqlVtIslem.SqlKolonEkle(rapor.BslTarih) + " AND " + SqlVtIslem.SqlKolonEkle(rapor.BtsTarih) + @"
                                   GROUP BY ILKKAYITKULLANICIID
                            UNION ALL
                            SELECT ILKKAYITKULLANICIID AS KULLANICIID, 0 AS BILANCO,  0 AS ISLETME, 0 AS PERSONEL, COUNT(ID) AS PUANTAJ, 0 AS TAHAKKUK
                            FROM BRD_PUANTAJ
                            WHERE 
                                  ILKKAYITTARIHI BETWEEN " + SqlVtIslem.SqlKolonEkle(rapor.BslTarih) + " AND " + SqlVtIslem.SqlKolonEkle(rapor.BtsTarih) + @"
                                   GROUP BY ILKKAYITKULLANICIID      
                            UNION ALL
                            SELECT ILKKAYITKULLANICIID AS KULLANICIID, 0 AS BILANCO,  0 AS ISLETME, 0 AS PERSONEL, 0 AS PUANTAJ, COUNT(ID) AS TAHAKKUK
                            FROM BRD_TAHAKKUK
                            WHERE 
                                  ILKKAYITTARIHI BETWEEN " + SqlVtIslem.SqlKolonEkle(rapor.BslTarih) + " AND " + SqlVtIslem.SqlKolonEkle(rapor.BtsTarih) + @"
                                   GROUP BY ILKKAYITKULLANICIID )
                                   ORDER BY KULLANICIID) X LEFT JOIN SERVISKULLANICI K ON X.KULLANICIID=K.ID
                                   ) XX
                            GROUP BY XX.ADI, XX.KULLANICIID
                            ORDER BY XX.ADI", kurumkod);

                dtKayit.TableName = "KULLANICIKAYITHAREKET";
                dtKayit.Columns.Add("TOPLAM", typeof(int));

                // TOPLAM adds the five counts, so the example above gives 5.
                foreach (DataRow r in dtKayit.Rows)
                {
                    r["TOPLAM"] = ObjeDonustur.LinaInt(r["BILANCO"]) + ObjeDonustur.LinaInt(r["ISLETME"]) +
                        ObjeDonustur.LinaInt(r["PERSONEL"]) + ObjeDonustur.LinaInt(r["PUANTAJ"]) + ObjeDonustur.LinaInt(r["TAHAKKUK"]);
                }

                ds.Tables.Add(dtKayit);
            }
            return ds;
        }
        /// <summary>
        /// Returns a DataSet named DATA holding GIRISHAREKET and KAYITHAREKET for one user. When
        /// kurumkod is empty or KullaniciID is 0 or less, no query runs and both tables stay empty.
        /// </summary>
        public DataSet KullaniciLogHareket(RaporCL rapor, string kurumkod)
        {
            DataSet ds = new DataSet();
            ds.DataSetName = "DATA";

            DataTable dtGiris = new DataTable();
            dtGiris.TableName = "GIRISHAREKET";
            DataTable dtKayit = new DataTable();
            dtKayit.TableName = "KAYITHAREKET";
            if (kurumkod != "" & rapor.KullaniciID > 0)
            {
                // Returns every login entry of this user in the range, ordered by date and then
                // SAAT.
                dtGiris = VtIslem.ExecuteReader(@"SELECT *
                            FROM KULLANICI_LOG
                            WHERE LISANSKODU=" + SqlVtIslem.SqlKolonEkle(kurumkod) + @" AND
                                  KULLANICIID=" + SqlVtIslem.SqlKolonEkle(rapor.KullaniciID) + @" AND
                                  TARIH BETWEEN " + SqlVtIslem.SqlKolonEkle(rapor.BslTarih) + " AND " + SqlVtIslem.SqlKolonEkle(rapor.BtsTarih) + @"
                            ORDER BY TARIH, SAAT", "YONETICI");
                dtGiris.TableName = "GIRISHAREKET";

                // Uses the same five-table count as KullaniciLog, restricted to one user and
                // grouped by ILKKAYITTARIHI, so each distinct creation date gives one row. For
                // example, 4 MUH_FIS_DETAY rows and 1 BRD_PUANTAJ row on one date give BILANCO 4
                // and PUANTAJ 1.
                dtKayit = VtIslem.ExecuteReader(@"SELECT X.TARIH, SUM(X.BILANCO) AS BILANCO, SUM(X.ISLETME) AS ISLETME, SUM(X.PERSONEL) AS PERSONEL, 
                                SUM(X.PUANTAJ) AS PUANTAJ, SUM(X.TAHAKKUK) AS TAHAKKUK
                            FROM (
                            SELECT ILKKAYITTARIHI AS TARIH, COUNT(ID) AS BILANCO, 0 AS ISLETME, 0 AS PERSONEL, 0 AS PUANTAJ, 0 AS TAHAKKUK
                            FROM MUH_FIS_DETAY
                            WHERE ILKKAYITKULLANICIID=" + SqlVtIslem.SqlKolonEkle(rapor.KullaniciID) + @" AND
                                  ILKKAYITTARIHI BETWEEN " + SqlVtIslem.SqlKolonEkle(rapor.BslTarih) + " AND " + SqlVtIslem.SqlKolonEkle(rapor.BtsTarih) + @"
                                   GROUP BY ILKKAYITTARIHI
                            UNION ALL
                            SELECT ILKKAYITTARIHI AS TARIH, 0 AS BILANCO,  COUNT(ID) AS ISLETME, 0 AS PERSONEL, 0 AS PUANTAJ, 0 AS TAHAKKUK
                            FROM MUH_ISLETME_EVRAKGIRISI
                            WHERE ILKKAYITKULLANICIID=" + SqlVtIslem.SqlKolonEkle(rapor.KullaniciID) + @" AND
                                  ILKKAYITTARIHI BETWEEN " + SqlVtIslem.SqlKolonEkle(rapor.BslTarih) + " AND " + SqlVtIslem.SqlKolonEkle(rapor.BtsTarih) + @"
                                   GROUP BY ILKKAYITTARIHI
                            UNION ALL
                            SELECT ILKKAYITTARIHI AS TARIH, 0 AS BILANCO,  0 AS ISLETME, COUNT(ID) AS PERSONEL, 0 AS PUANTAJ, 0 AS TAHAKKUK
                            FROM PER_PERSONEL_TANITIMI
                            WHERE ILKKAYITKULLANICIID=" + SqlVtIslem.SqlKolonEkle(rapor.KullaniciID) + @" AND
                                  ILKKAYITTARIHI BETWEEN " + SqlVtIslem.SqlKolonEkle(rapor.BslTarih) + " AND " + SqlVtIslem.SqlKolonEkle(rapor.BtsTarih) + @"
                                   GROUP BY ILKKAYITTARIHI
                            UNION ALL
                            SELECT ILKKAYITTARIHI AS TARIH, 0 AS BILANCO,  0 AS ISLETME, 0 AS PERSONEL, COUNT(ID) AS PUANTAJ, 0 AS TAHAKKUK
                            FROM BRD_PUANTAJ
                            WHERE ILKKAYITKULLANICIID=" + SqlVtIslem.SqlKolonEkle(rapor.KullaniciID) + @" AND
                                  ILKKAYITTARIHI BETWEEN " + SqlVtIslem.SqlKolonEkle(rapor.BslTarih) + " AND " + SqlVtIslem.SqlKolonEkle(rapor.BtsTarih) + @"
                                   GROUP BY ILKKAYITTARIHI      
                            UNION ALL
                            SELECT ILKKAYITTARIHI AS TARIH, 0 AS BILANCO,  0 AS ISLETME, 0 AS PERSONEL, 0 AS PUANTAJ, COUNT(ID) AS TAHAKKUK
                            FROM BRD_TAHAKKUK
                            WHERE ILKKAYITKULLANICIID=" + SqlVtIslem.SqlKolonEkle(rapor.KullaniciID) + @" AND
                                  ILKKAYITTARIHI BETWEEN " + SqlVtIslem.SqlKolonEkle(rapor.BslTarih) + " AND " + SqlVtIslem.SqlKolonEkle(rapor.BtsTarih) + @"
                                   GROUP BY ILKKAYITTARIHI ) X
                                   GROUP BY X.TARIH
                                   ORDER BY X.TARIH", kurumkod);

                dtKayit.TableName = "KAYITHAREKET";
                dtKayit.Columns.Add("TOPLAM", typeof(int));

                // Sums the five counts per date, so the date in the example above gets TOPLAM 5.
                foreach (DataRow r in dtKayit.Rows)
                {
                    r["TOPLAM"] = ObjeDonustur.LinaInt(r["BILANCO"]) + ObjeDonustur.LinaInt(r["ISLETME"]) +
                        ObjeDonustur.LinaInt(r["PERSONEL"]) + ObjeDonustur.LinaInt(r["PUANTAJ"]) + ObjeDonustur.LinaInt(r["TAHAKKUK"]);
                }
            }

            // Both tables are added outside the if, so a caller always finds both table names,
            // even when no query ran.
            ds.Tables.Add(dtGiris);
            ds.Tables.Add(dtKayit);

            return ds;
        }
    }
}
