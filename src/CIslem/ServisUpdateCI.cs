/*
 * Serves update files and version data for client and service modules. Paths come from the
 * ServisUpdatePath and ServisIISPath app settings and from the updatePath field. CheckModulList
 * gathers file versions from those folders, and GetFile opens one file only after checking that it
 * lies under an allowed root. VtGuncelModulYaz copies the version list into SERVISMODULKONTROL,
 * ClientUpdateTimeSet and ClientUpdateTimeGet keep one client update interval in SERVISPARAMETRE,
 * and VersiyonDestekBilgileri reads version notes and support records for a licence from the
 * YONETICI database.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;

using Lina.Common;
using ValleLio.Lib.CInterface;
using ValleLio.Lib.CLib;
using ValleLio.Lib.Clisans;
using ValleLio.Lib.Vt;
using ValleLio.WS.Vt;

namespace ValleLio.WS.CIslem
{
    public class ServisUpdateCI
    {
        /// <summary>
        /// Base folder for module files; CheckModulList joins module names to it by plain
        /// concatenation, so it needs a trailing separator.
        /// </summary>
        public string Path
        {
            get { return ConfigurationSettings.AppSettings["ServisUpdatePath"]; }
        }

        public string PathIIS
        {
            // Adds bin\ to the configured IIS path, so a setting of D:\web\ gives D:\web\bin\.
            get { return string.Format("{0}bin\\", ConfigurationSettings.AppSettings["ServisIISPath"]); }
        }

        public string CheckModul(string modulAd)
        {
            return  File.Exists(modulAd) ? System.Diagnostics.FileVersionInfo.GetVersionInfo(modulAd).FileVersion : "0.0.0.0";
        }

        public RemoteFileInfo GetFile(string modulAd)
        {
            // Hata starts as "-1" and stays so on success; only the not-found branch replaces it.
            RemoteFileInfo updateFile = new RemoteFileInfo {Hata = "-1"};

            var sysMod = SysObjeCL.SysModuList.FirstOrDefault(x => x.Ad == modulAd);

            // Names starting with the ten-character prefix checked here are looked up under
            // updatePath; since updatePath is rooted, Path.Combine below then returns it and
            // ignores Path.
            if (modulAd.Length >= 10 && modulAd.Substring(0, 10) == "DevExpress")
            {
                modulAd = updatePath + modulAd;
            }

            // System modules of Tip 1 come from the tr subfolder of updatePath, which also
            // overrides the prefix rule above.
            if (sysMod != null && sysMod.Tip == 1)
            {
                modulAd = updatePath + @"tr\" + sysMod.Ad;
            }

            updateFile.FileByteStream = new MemoryStream();
            string tamDosyaAd = System.IO.Path.Combine(Path, modulAd);
            FileInfo fInfo = new FileInfo(tamDosyaAd);
            // The resolved full path must lie under Path or updatePath and the file must exist;
            // otherwise the result carries an empty MemoryStream and the not-found message.
            // Resolving the full path removes .. segments, so a name such as ..\x that lands
            // outside both roots is refused.
            if (!GuncellemeKlasorundeMi(fInfo.FullName) || !fInfo.Exists)
            {
                updateFile.Hata = "Dosya Bulunamadı!";
                return updateFile;
            }
            updateFile.Length = fInfo.Length;
            // The open FileStream goes to the caller inside RemoteFileInfo, and this class does
            // not close it.
            updateFile.FileByteStream = new FileStream(tamDosyaAd, FileMode.Open, FileAccess.Read);
            return updateFile;
        }

        /// <summary>
        /// Normalizes the path and each root and adds a trailing separator to the root, so
        /// C:\Update does not match C:\UpdateOld\x. The prefix test ignores case, and an empty Path
        /// setting stands for the current directory.
        /// </summary>
        private bool GuncellemeKlasorundeMi(string tamDosyaAd)
        {
            string tam = System.IO.Path.GetFullPath(tamDosyaAd);
            foreach (string kok in new[] { Path, updatePath })
            {
                string kokTam = System.IO.Path.GetFullPath(string.IsNullOrEmpty(kok) ? "." : kok);
                if (!kokTam.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    kokTam += System.IO.Path.DirectorySeparatorChar;
                }
                if (tam.StartsWith(kokTam, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same result shape as GetFile, but sDosya is opened as given, without the folder
        /// rewriting and root check of GetFile.
        /// </summary>
        public RemoteFileInfo GetOnlyLocalFile(string sDosya)
        {
            RemoteFileInfo updateFile = new RemoteFileInfo { Hata = "-1" };
            updateFile.FileByteStream = new MemoryStream();
            FileInfo fInfo = new FileInfo(sDosya);
            if (!fInfo.Exists)
            {
                updateFile.Hata = "Dosya Bulunamadı!";
                return updateFile;
            }
            updateFile.Length = fInfo.Length;
            updateFile.FileByteStream = new FileStream(sDosya, FileMode.Open, FileAccess.Read);
            return updateFile;
        }

        /// <summary>
        /// Works in three passes. The first takes licensed dll and lib modules from Path, or from
        /// updatePath for the prefix. The second takes every SysObjeCL system module. The third,
        /// only when ws is set, takes licensed service modules from the IIS bin folder. Missing
        /// files are skipped, and a module found in more than one pass is listed once per pass. The
        /// first pass always passes false as the last ModulNameList argument, and service modules
        /// come only from the third pass.
        /// </summary>
        public List<GuncelDosyaBilgisiCL> CheckModulList(bool dll, bool lib, bool ws)
        {
            List<GuncelDosyaBilgisiCL> cLt = new List<GuncelDosyaBilgisiCL>();

            foreach (string modAd in LisansIslem.ModulNameList(ConfigurationSettings.AppSettings["LisansNo"], dll,
                                                               lib, false))
            {
                string sDosya = string.Format("{0}{1}", Path, modAd);
                if (modAd.Length >= 10 && modAd.Substring(0, 10) == "DevExpress")
                {
                    sDosya = string.Format("{0}{1}", updatePath, modAd);
                }
                if (File.Exists(sDosya))
                {
                    var gdb = new GuncelDosyaBilgisiCL {ModulAd = modAd, Versiyon = CheckModul(sDosya)};
                    cLt.Add(gdb);
                }
            }
            foreach (SysObjeCL.SysObjeTip sObj in SysObjeCL.SysModuList)
            {
                var sDosya = Path + sObj.Ad;
                // For prefixed names, Tip 1 files come from updatePath\tr\ and all others from
                // updatePath; names without the prefix stay under Path.
                if (sObj.Ad.Length >= 10 && sObj.Ad.Substring(0, 10) == "DevExpress")
                {
                    if (sObj.Tip == 1)
                    {
                        sDosya = updatePath + @"tr\" + sObj.Ad;
                    }
                    if (sObj.Tip != 1)
                    {
                        sDosya = updatePath + sObj.Ad;
                    }
                }
                if (File.Exists(sDosya))
                {
                    var gdb = new GuncelDosyaBilgisiCL { ModulAd = sObj.Ad, Versiyon = CheckModul(sDosya) };
                    cLt.Add(gdb);
                }
            }

            if (ws)
            {
                foreach (string modAd in LisansIslem.ModulNameList(ConfigurationSettings.AppSettings["LisansNo"], false,
                                                                   false, true))
                {
                    string sDosya = string.Format("{0}{1}", PathIIS, modAd);
                    if (File.Exists(sDosya))
                    {
                        var gdb = new GuncelDosyaBilgisiCL { ModulAd = modAd, Versiyon = CheckModul(sDosya) };
                        cLt.Add(gdb);
                    }
                }
            }
            return cLt;
        }


        #region VtUpdate

        /// <summary>
        /// The empty DataTable made first is replaced by the query result, so the name is set again
        /// on the returned table.
        /// </summary>
        public DataTable VtGuncelModulList(string kurumKod)
        {
            DataTable dt = new DataTable("SERVISMODULKONTROL");

            string strsql = @"SELECT MODULAD,VERSIYON,ISLEMTARIHI FROM SERVISMODULKONTROL WHERE ISLEM = 0";

            dt = VtIslem.ExecuteReader(strsql, kurumKod);
            dt.TableName = "SERVISMODULKONTROL";

            return dt;
        }

        /// <summary>
        /// Replaces the snapshot by marking current rows ISLEM = 1, inserting one row per file from
        /// CheckModulList with all three groups turned on, then deleting the marked rows. If an
        /// insert throws, the old rows stay marked and are not deleted.
        /// </summary>
        public DataTable VtGuncelModulYaz(string kurumKod)
        {
            VtIslem.ExecuteNonQuery("UPDATE SERVISMODULKONTROL SET ISLEM = 1 WHERE ISLEM = 0 ", kurumKod);

            foreach (var gdus in CheckModulList(true, true, true))
            {
                VtIslem.VtLinaId("SERVISMODULKONTROL", new LinaColumn { ColAd = "ID" }, GalvarexIdIslemTuru.IdArttirKeyYok, null,
                                     new List<LinaColumn>
                                         {
                                             new LinaColumn {ColAd = "MODULAD", ColValue = gdus.ModulAd},
                                             new LinaColumn {ColAd = "VERSIYON", ColValue = gdus.Versiyon}
                                         }, kurumKod);
            }
            VtIslem.ExecuteNonQuery("DELETE SERVISMODULKONTROL WHERE ISLEM = 1", kurumKod);

            return VtGuncelModulList(kurumKod);
        }

        #endregion VtUpdate

        #region Parametreler

        /// <summary>
        /// Root for prefixed and Tip 1 system module files, and one of the two roots
        /// GuncellemeKlasorundeMi accepts; it is a public field, so callers can change it per
        /// instance.
        /// </summary>
        public string updatePath = "C:\\Update\\";

        /// <summary>
        /// Inserts a row with ID 1 when the table is empty; otherwise it updates
        /// CLIENTGUNCELLEMESURESI on every existing row.
        /// </summary>
        public void ClientUpdateTimeSet(int zaman, string kurumKod)
        {
            if (ObjeDonustur.LinaInt(VtIslem.ExecuteScalar("SELECT COUNT(*) FROM SERVISPARAMETRE", kurumKod)) == 0)
            {
                VtIslem.ExecuteNonQuery(string.Format("INSERT INTO SERVISPARAMETRE (ID,CLIENTGUNCELLEMESURESI) VALUES (1,{0}) ", SqlVtIslem.SqlKolonEkle(zaman)), kurumKod);
            }
            else
            {
                VtIslem.ExecuteNonQuery(string.Format("UPDATE SERVISPARAMETRE SET CLIENTGUNCELLEMESURESI = {0}", SqlVtIslem.SqlKolonEkle(zaman)), kurumKod);
            }

        }

        /// <summary>
        /// Reads the interval from the row with the lowest ID; with an empty table the scalar comes
        /// back null and the result depends on how LinaInt handles null.
        /// </summary>
        public int ClientUpdateTimeGet(string kurumKod)
        {
            return ObjeDonustur.LinaInt(VtIslem.ExecuteScalar("SELECT  CLIENTGUNCELLEMESURESI FROM SERVISPARAMETRE WHERE ID = (SELECT MIN(ID) FROM SERVISPARAMETRE )", kurumKod));
           
        }

        #endregion Parametreler

        #region Destek Paketleri Listeleri

        /// <summary>
        /// Queries the YONETICI connection and uses kurumKod only as the licence code. Returns an
        /// empty DataSet named VDB when the customer has no module other than the one skipped name,
        /// and otherwise returns it with the two tables added.
        /// </summary>
        public DataSet VersiyonDestekBilgileri(int pIslemYili, string kurumKod)
        {
            DataSet ds = new DataSet();
            ds.DataSetName = "VDB";

            DataTable dtVersiyonBilgileri = new DataTable("VERSIYONBILGILERI");
            DataTable dtDestekBilgileri = new DataTable("DESTEKBILGILERI");

            DataTable dt = VtIslem.ExecuteReader("SELECT M.ID, D.MODULADI, S.BASLAMATARIHI " +
                                                "FROM MUSTERI M LEFT JOIN MODUL D ON M.ID=D.MUSTERIID " +
                                                "     LEFT JOIN TAH_SOZLESME S ON S.MUSTERIID = M.ID" +
                                                "\r\nWHERE M.LISANSKODU=" + SqlVtIslem.SqlKolonEkle(kurumKod), "YONETICI");
            dt.TableName = "MM";
            long MusteriID = 0;

            int dizin = 0;
            string strModullerListe = "";
            // Builds a quoted IN list from the module names, skipping one fixed name, and takes
            // the customer id from the first row kept. For example, rows A, the skipped name, then
            // B give 'A','B'.
            foreach (DataRow dr in dt.Rows)
            {
                dizin = 1;
                if (ObjeDonustur.LinaString(dr["MODULADI"]) == "ValleLio")
                {
                    dizin = 0;
                }

                if ((strModullerListe == "") & (dizin == 1))
                {
                    MusteriID = ObjeDonustur.LinaLong(dr["ID"]);
                    strModullerListe = "'" + ObjeDonustur.LinaString(dr["MODULADI"]) + "'";
                }
                else if ((strModullerListe != "") & (dizin == 1))
                {
                    strModullerListe = strModullerListe + ",'" + ObjeDonustur.LinaString(dr["MODULADI"]) + "'";
                }
            }

            if (MusteriID > 0)
            {
                if (strModullerListe != "")
                {
                    // A fixed module name is put first so its version notes are included along
                    // with the customer's modules.
                    strModullerListe = "'GalvarexSoft'," + strModullerListe;
                }

                dtVersiyonBilgileri = VtIslem.ExecuteReader(
                    "SELECT TARIH, MODULADI, VERSIYON, ACIKLAMA\r\n" +
                    "FROM FTP_VERSIYONICERIKBILGILERI\r\n" +
                    "WHERE TO_CHAR(TARIH,'YYYY')>=2023 AND\r\n" +
                    "      MODULADI IN(" + strModullerListe + ")\r\n" +
                    "ORDER BY TARIH DESC, MODULADI, VERSIYON", "YONETICI");
                dtVersiyonBilgileri.TableName = "VERSIYONBILGILERI";

                // Support rows must be dated on or after both the contract start and this fixed
                // cutoff and fall in the year filter, and they come newest first.
                DateTime PaketSozTarih = new DateTime(2023, 05, 17);
                dtDestekBilgileri = VtIslem.ExecuteReader(
                    "SELECT K.ADI AS EGITIMCIADI, G.GORUSMETURU, G.TARIH, G.SAAT, G.ACIKLAMA\r\n" +
                    "FROM PANLE_MUSTERIGORUSMELERI G LEFT JOIN PANELKULLANICI K ON G.KULLANICIID=K.ID\r\n" +
                    "     LEFT JOIN TAH_SOZLESME S ON G.MUSTERIID=S.MUSTERIID\r\n" +
                    "WHERE G.MUSTERIID=" + SqlVtIslem.SqlKolonEkle(MusteriID) + " AND\r\n" +
                    "      TO_CHAR(G.TARIH,'YYYY')>=2023 AND\r\n" +
                    "      G.TARIH>=S.BASLAMATARIHI AND\r\n" +
                    "      G.TARIH>=" + SqlVtIslem.SqlKolonEkle(PaketSozTarih) + "\r\n" +
                    "ORDER BY G.TARIH DESC, G.SAAT DESC", "YONETICI");
                dtDestekBilgileri.TableName = "DESTEKBILGILERI";

                ds.Tables.Add(dtVersiyonBilgileri);
                ds.Tables.Add(dtDestekBilgileri);
            }

            return ds;
        }

        #endregion //Destek Paketleri Listeleri
    }
}
