/*
 * Reads and writes rows of the MUH_TANITIM_KDVORANI table, matched by the KODU column, in the
 * database that the kurumKod argument selects for every VtIslem call. KayitYaz updates a row if
 * one exists, or else gets a new ID from VtIslem.VtLinaId and fills that row with an UPDATE.
 * KayitOku loads one row into a KdvOraniTanitimiCL and sets KayitVar. The first, last, previous
 * and next methods find a neighbouring KODU with MIN or MAX and pass it to KayitOku.
 * YoneticiKdvOranlariOkuAktar copies each row from the "YONETICI" database by chaining KayitOku
 * and KayitYaz.
 */
using ValleLio.Lib.CLib;
using ValleLio.Lib.Vt;
using ValleLio.WS.Vt;
using Lina.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace ValleLio.WS.CIslem
{
    public class KdvOraniTanitimiCI
    {
        /// <summary>
        /// Looks up the row by KODU and takes one of two paths. An existing row is overwritten with
        /// the SONKAYIT audit columns. Otherwise a new row is created and the ILKKAYIT columns are
        /// set. The method always returns true, so failures show up only as exceptions from
        /// VtIslem.
        /// </summary>
        public Boolean KayitYaz(KdvOraniTanitimiCL pKdv, Int64 pKullanici, DateTime? pKayitTarihi, string kurumKod)
        {

            DataTable tbl = VtIslem.ExecuteReader("SELECT *\r\n" +
                                                 "                            FROM MUH_TANITIM_KDVORANI \r\n" +
                                                 "                            WHERE KODU =" + ObjeDonustur.LinaString(pKdv.Kodu), kurumKod);


            // The existence check only tests for some row, so if several rows share this KODU, the
            // UPDATE changes all of them.
            if (tbl.Rows.Count > 0)
                VtIslem.ExecuteNonQuery("UPDATE MUH_TANITIM_KDVORANI SET \r\n" +
                                          "                          KODU = " + SqlVtIslem.SqlKolonEkle(pKdv.Kodu) + ", \r\n" +
                                          "                          KDVORANI = " + SqlVtIslem.SqlKolonEkle(pKdv.KdvOrani) + ",\r\n" +
                                          "                          AKTIF = " + SqlVtIslem.SqlKolonEkle(pKdv.Aktif) + ",\r\n" +
                                          "                          ACIKLAMA191 = " + SqlVtIslem.SqlKolonEkle(pKdv.Aciklama191) + ",\r\n" +
                                          "                          ACIKLAMA391 = " + SqlVtIslem.SqlKolonEkle(pKdv.Aciklama391) + ", \r\n" +
                                          "                          SONKAYITKULLANICIID = " + SqlVtIslem.SqlKolonEkle(pKullanici) + ", \r\n" +
                                          "                          SONKAYITTARIHI = " + SqlVtIslem.SqlKolonEkle(pKayitTarihi) + " \r\n" +
                                          "                         WHERE KODU = " + SqlVtIslem.SqlKolonEkle(pKdv.Kodu), kurumKod);
            else
            {

                LinaIdReturn yeniId = new LinaIdReturn();
                // VtLinaId gets the table name, the ID column, the IdArttirKeyArttir mode and KODU
                // as a key column. Its PkValue is the ID that the UPDATE below targets, so if no
                // row with that ID exists afterwards, the UPDATE matches nothing.
                Int64 pLinaId = VtIslem.VtLinaId("MUH_TANITIM_KDVORANI",
                new LinaColumn { ColAd = "ID", ColValue = 0 },
                GalvarexIdIslemTuru.IdArttirKeyArttir,
                new List<LinaColumn>
                {
                    new LinaColumn{ColAd = "KODU",ColValue=(object)pKdv.Kodu}
                },
                null, kurumKod).PkValue;

                // Matches the new row by ID and sets only the ILKKAYIT audit columns. The SONKAYIT
                // columns are not touched by this statement.
                VtIslem.ExecuteNonQuery("UPDATE MUH_TANITIM_KDVORANI SET \r\n" +
                                          "                          KODU = " + SqlVtIslem.SqlKolonEkle(pKdv.Kodu) + ", \r\n" +
                                          "                          KDVORANI = " + SqlVtIslem.SqlKolonEkle(pKdv.KdvOrani) + ",\r\n" +
                                          "                          AKTIF = " + SqlVtIslem.SqlKolonEkle(pKdv.Aktif) + ",\r\n" +
                                          "                          ACIKLAMA191 = " + SqlVtIslem.SqlKolonEkle(pKdv.Aciklama191) + ",\r\n" +
                                          "                          ACIKLAMA391 = " + SqlVtIslem.SqlKolonEkle(pKdv.Aciklama391) + ", \r\n" +
                                          "                          ILKKAYITKULLANICIID = " + SqlVtIslem.SqlKolonEkle(pKullanici) + ", \r\n" +
                                          "                          ILKKAYITTARIHI = " + SqlVtIslem.SqlKolonEkle(pKayitTarihi) + "\r\n" +
                                          "                         WHERE ID = " + SqlVtIslem.SqlKolonEkle(pLinaId), kurumKod);

            }

            return true;
        }

        /// <summary>
        /// When no row has this KODU, returns a new object with KayitVar false and the other fields
        /// at their defaults. Otherwise fills it from the first matching row and sets KayitVar
        /// true. Callers must check KayitVar before using the data.
        /// </summary>
        public KdvOraniTanitimiCL KayitOku(Int64 pKodu, string kurumKod)
        {
            KdvOraniTanitimiCL KayitBilgileri = new KdvOraniTanitimiCL();
            string Sql = "SELECT * FROM MUH_TANITIM_KDVORANI WHERE KODU =" + SqlVtIslem.SqlKolonEkle(pKodu);
            DataTable TblKdv = null;
            TblKdv = VtIslem.ExecuteReader(Sql, kurumKod);
            KayitBilgileri.KayitVar = false;
            if (TblKdv.Rows.Count > 0)
            {
                KayitBilgileri.Id = ObjeDonustur.LinaLong(TblKdv.Rows[0]["ID"]);
                KayitBilgileri.Kodu = ObjeDonustur.LinaLong(TblKdv.Rows[0]["KODU"]);
                KayitBilgileri.KdvOrani = ObjeDonustur.LinaDecimal(TblKdv.Rows[0]["KDVORANI"]);
                KayitBilgileri.Aktif = ObjeDonustur.LinaInt(TblKdv.Rows[0]["AKTIF"]);
                KayitBilgileri.Aciklama191 = ObjeDonustur.LinaString(TblKdv.Rows[0]["ACIKLAMA191"]);
                KayitBilgileri.Aciklama391 = ObjeDonustur.LinaString(TblKdv.Rows[0]["ACIKLAMA391"]);
                KayitBilgileri.KayitVar = true;
            }
            return KayitBilgileri;
        }
        public KdvOraniTanitimiCL Onceki_Kayit(KdvOraniTanitimiCL pKdv, string kurumKod)
        {
            KdvOraniTanitimiCL KayitBilgileri = new KdvOraniTanitimiCL();
            // Finds the nearest smaller code. With codes 1, 8 and 18 and a current code of 8, MAX
            // gives 1. When no smaller code exists, the aggregate yields SQL NULL, and the result
            // depends on how LinaLong converts it and whether KayitOku finds a row for that value.
            Int64 oncekipKodu = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar("SELECT MAX(KODU) as sonkod FROM MUH_TANITIM_KDVORANI WHERE KODU <" + SqlVtIslem.SqlKolonEkle(pKdv.Kodu), kurumKod));
            return KayitOku(oncekipKodu, kurumKod);
        }
        public KdvOraniTanitimiCL Sonraki_Kayit(KdvOraniTanitimiCL pKdv, string kurumKod)
        {
            KdvOraniTanitimiCL KayitBilgileri = new KdvOraniTanitimiCL();
            // Finds the nearest larger code. With codes 1, 8 and 18 and a current code of 8, MIN
            // gives 18.
            Int64 sonrakipKodu = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar("SELECT MIN(KODU) as sonkod FROM MUH_TANITIM_KDVORANI WHERE KODU >" + SqlVtIslem.SqlKolonEkle(pKdv.Kodu), kurumKod));
            return KayitOku(sonrakipKodu, kurumKod);
        }
        public KdvOraniTanitimiCL Son_Kayit(string kurumKod)
        {
            KdvOraniTanitimiCL KayitBilgileri = new KdvOraniTanitimiCL();
            // On an empty table MAX returns NULL, so the same conversion applies as for the
            // previous-record lookup.
            Int64 sonpKodu = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar("SELECT MAX(KODU) as sonkod FROM MUH_TANITIM_KDVORANI ", kurumKod));
            return KayitOku(sonpKodu, kurumKod);

        }
        public KdvOraniTanitimiCL Ilk_Kayit(string kurumKod)
        {
            KdvOraniTanitimiCL KayitBilgileri = new KdvOraniTanitimiCL();
            Int64 ilkpKodu = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar("SELECT MIN(KODU) as sonkod FROM MUH_TANITIM_KDVORANI ", kurumKod));
            return KayitOku(ilkpKodu, kurumKod);

        }
        /// <summary>
        /// Deletes every row with this KODU. It returns a fresh object with KayitVar set to true,
        /// whether or not any row was removed.
        /// </summary>
        public KdvOraniTanitimiCL Kayit_Iptal(Int64 pKodu, string kurumKod)
        {
            KdvOraniTanitimiCL KayitBilgileri = new KdvOraniTanitimiCL();

            VtIslem.ExecuteScalar("DELETE FROM MUH_TANITIM_KDVORANI WHERE KODU =" + SqlVtIslem.SqlKolonEkle(pKodu), kurumKod);


            KayitBilgileri.KayitVar = true;
            return KayitBilgileri;
        }
        public DataTable Liste(string kurumKod)
        {
            DataTable dt = VtIslem.ExecuteReader("SELECT * FROM MUH_TANITIM_KDVORANI ORDER BY KODU", kurumKod);
            // A named DataTable can be serialized, for example to XML, which an unnamed one
            // cannot.
            dt.TableName = "MUH_TANITIM_KDVORANI";
            return dt;
        }
        public DataTable AktifKdvListesi(string kurumKod)
        {
            // Same as Liste, but keeps only rows whose AKTIF equals 1.
            DataTable dt = VtIslem.ExecuteReader("SELECT * FROM MUH_TANITIM_KDVORANI WHERE AKTIF=1 ORDER BY KODU", kurumKod);
            dt.TableName = "MUH_TANITIM_KDVORANI";
            return dt;
        }

        /// <summary>
        /// Copies the "YONETICI" table into the kurumKod database. With three source rows the code
        /// runs one DELETE and three KayitYaz calls, then returns true. An empty source leaves the
        /// target unchanged and returns false.
        /// </summary>
        public Boolean YoneticiKdvOranlariOkuAktar(Int64 pKullanici, DateTime? pKayitTarihi, string kurumKod)
        {
            KdvOraniTanitimiCL KayitBilgileri = new KdvOraniTanitimiCL();

            DataTable tbl = VtIslem.ExecuteReader("SELECT * FROM MUH_TANITIM_KDVORANI ORDER BY KDVORANI", "YONETICI");
            KayitBilgileri.AktarmaIslemiTamam = false;
            int i = 0;
            foreach (DataRow row in tbl.Rows)
            {
                // The target is emptied only once a source row exists. Each later KayitYaz
                // therefore takes the insert branch and gets a fresh ID and ILKKAYIT columns.
                if (i == 0)
                {
                    VtIslem.ExecuteNonQuery("DELETE FROM MUH_TANITIM_KDVORANI", kurumKod);
                    i++;
                }
                KayitBilgileri = new KdvOraniTanitimiCL();
                KayitBilgileri = KayitOku(ObjeDonustur.LinaLong(row["KODU"]), "YONETICI");
                KayitYaz(KayitBilgileri, pKullanici, pKayitTarihi, kurumKod);
                // KayitOku does not set this flag, so it is set after each write. The value
                // returned comes from the last copied row.
                KayitBilgileri.AktarmaIslemiTamam = true;
            }

            return KayitBilgileri.AktarmaIslemiTamam;
        }
    }
}
