/*
 * Reads, writes, deletes, navigates and lists chart-of-accounts rows stored in MUH_TANITIM_PLAN
 * and read back through the V_HESAPPLANI view, keyed by firm, year and a fixed-width account code.
 * The code is a 3-digit main part followed by four 4-digit detail parts: HesapKoduOlustur builds
 * it, HesapKoduParcala splits it, and HesapKoduBirlestir builds the shorter prefix used for
 * filtering. KayitOku and HesapPlaniKayitOku return a HesapPlaniTanitimiCL filled from one row
 * plus movement totals, the next free child number and a child-exists flag. The navigation methods
 * find a neighbouring code by string MIN or MAX and then load it through KayitOku.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using ValleLio.Lib.CLib;
using ValleLio.Lib.Vt;
using ValleLio.WS.Vt;

namespace ValleLio.WS.CIslem
{
    /// <summary>
    /// Holds no fields, so separate instances behave alike; FirmadanFarkliHesapKodlariKayit creates
    /// fresh instances for its calls. Every database call passes kurumKod through unchanged to
    /// VtIslem.
    /// </summary>
    public class HesapPlaniTanitimiCI
    {
        /// <summary>
        /// Produces the full 19-character account code. The main part is padded with the character
        /// "0" to 3 places and each of the four detail parts to 4 places, so zero parts still take
        /// their width. HesapKoduParcala reads back exactly these offsets (0, 3, 7, 11, 15), and
        /// KodaGoreOku uses this form to look up each ancestor of an account.
        /// </summary>
        public string HesapKoduOlustur(int pAnaHesap, int pDetay1, int pDetay2, int pDetay3, int pDetay4)
        {
            // Example: (120, 1, 0, 0, 0) gives "120" + "0001" + "0000" + "0000" + "0000" =
            // "1200001000000000000".
            return Lina.Common.LinaCommon.SayiToMetinSolaEkle(pAnaHesap, 3, "0") + Lina.Common.LinaCommon.SayiToMetinSolaEkle(pDetay1, 4, "0") + Lina.Common.LinaCommon.SayiToMetinSolaEkle(pDetay2, 4, "0") + Lina.Common.LinaCommon.SayiToMetinSolaEkle(pDetay3, 4, "0") + Lina.Common.LinaCommon.SayiToMetinSolaEkle(pDetay4, 4, "0");
        }

        /// <summary>
        /// Builds a code prefix for filtering rather than a full code. Each part is appended only
        /// when it is greater than zero, so trailing zero parts shorten the result and all-zero
        /// input gives an empty string. Liste compares this prefix against the leading characters
        /// of HESAPKODU.
        /// </summary>
        public string HesapKoduBirlestir(int pAnaHesap, int pDetay1, int pDetay2, int pDetay3, int pDetay4)
        {
            string MetinHesap = "";
            // A zero part is skipped wherever it falls, so (120, 0, 5, 0, 0) yields "1200005", the
            // same text as (120, 5, 0, 0, 0). The prefix matches the intended level only when the
            // non-zero parts run contiguously from the left.
            if (pAnaHesap > 0)
            {
                MetinHesap = Lina.Common.LinaCommon.SayiToMetinSolaEkle(pAnaHesap, 3, "0");
            }
            if (pDetay1 > 0)
            {
                MetinHesap = MetinHesap + Lina.Common.LinaCommon.SayiToMetinSolaEkle(pDetay1, 4, "0");
            }
            if (pDetay2 > 0)
            {
                MetinHesap = MetinHesap + Lina.Common.LinaCommon.SayiToMetinSolaEkle(pDetay2, 4, "0");
            }
            if (pDetay3 > 0)
            {
                MetinHesap = MetinHesap + Lina.Common.LinaCommon.SayiToMetinSolaEkle(pDetay3, 4, "0");
            }
            if (pDetay4 > 0)
            {
                MetinHesap = MetinHesap + Lina.Common.LinaCommon.SayiToMetinSolaEkle(pDetay4, 4, "0");
            }
            return MetinHesap;
        }

        /// <summary>
        /// Splits a full code into a HesapPlaniParcalaCL at the fixed offsets that HesapKoduOlustur
        /// writes. The input must be at least 19 characters long: Substring throws
        /// ArgumentOutOfRangeException for a shorter code, including a prefix from
        /// HesapKoduBirlestir.
        /// </summary>
        public HesapPlaniParcalaCL HesapKoduParcala(string pHesapKodu)
        {
            HesapPlaniParcalaCL lRecord = new HesapPlaniParcalaCL();
            // For "1200001000000000000" the slices are "120", "0001", "0000", "0000" and "0000",
            // and each is converted with LinaInt.
            lRecord.AnaHesapKodu = Lina.Common.ObjeDonustur.LinaInt(pHesapKodu.Substring(0, 3));
            lRecord.DetayKodu1 = Lina.Common.ObjeDonustur.LinaInt(pHesapKodu.Substring(3, 4));
            lRecord.DetayKodu2 = Lina.Common.ObjeDonustur.LinaInt(pHesapKodu.Substring(7, 4));
            lRecord.DetayKodu3 = Lina.Common.ObjeDonustur.LinaInt(pHesapKodu.Substring(11, 4));
            lRecord.DetayKodu4 = Lina.Common.ObjeDonustur.LinaInt(pHesapKodu.Substring(15, 4));
            return lRecord;
        }

        /// <summary>
        /// Inserts or updates one plan row and returns its ID. Whether the row exists is decided by
        /// firm, year and code. An existing row is updated through the ID carried in pHesapKodu. A
        /// missing row is first created with its key columns and then completed by a second UPDATE.
        /// pKullanici and pKayitTarihi go into the SONKAYIT* columns on update and into the
        /// ILKKAYIT* columns on insert.
        /// </summary>
        public long KayitYaz(HesapPlaniTanitimiCL pHesapKodu, long pKullanici, DateTime? pKayitTarihi, string kurumKod)
        {
            long lKayitYokIse = 0;
            // Looks the row up by its natural key (firm, year, code) rather than by ID; only the
            // row count of the result is used.
            string lSql = "SELECT *\r\n" +
                            "                            FROM MUH_TANITIM_PLAN \r\n" +
                            "                            WHERE FIRMAID =" + pHesapKodu.FirmaId.SqlKolonEkle() + " AND\r\n" +
                            "                                  ISLEMYILI =" + pHesapKodu.IslemYili.SqlKolonEkle() + " AND\r\n" +
                            "                                  HESAPKODU =" + pHesapKodu.HesapKodu.SqlKolonEkle();
            // Update branch: rewrites the descriptive and tax columns but not FIRMAID, ISLEMYILI
            // or HESAPKODU. It targets the row by pHesapKodu.Id, so that Id must identify the same
            // row that the key lookup above found.
            if (VtIslem.ExecuteReader(lSql, kurumKod).Rows.Count > 0)
            {
                VtIslem.ExecuteNonQuery("UPDATE MUH_TANITIM_PLAN SET \r\n" +
                           "                           ADI = " + pHesapKodu.HesapAdi.SqlKolonEkle() + ",\r\n" +
                           "                           BEYANNAMEADI = " + pHesapKodu.BeyannameAdi.SqlKolonEkle() + ",\r\n" +
                           "                           ISLEMKODU = " + pHesapKodu.IslemKodu.SqlKolonEkle() + ",\r\n" +
                           "                           SEVIYEKODU = " + pHesapKodu.SeviyeKodu.SqlKolonEkle() + ",\r\n" +
                           "                           KDVHESAPKODU = " + pHesapKodu.KdvHesapKodu.SqlKolonEkle() + ",\r\n" +
                           "                           KDVHESAPKODUID = " + pHesapKodu.KdvHesapKoduID.SqlKolonEkle() + ",\r\n" +
                           "                           KDVORANI = " + pHesapKodu.KdvOrani.SqlKolonEkle() + ",\r\n" +
                           "                           BORCALACAK = " + pHesapKodu.BorcAlacak.SqlKolonEkle() + ",\r\n" +
                           "                           KDVHESAPLAMADAOZELDURUM = " + pHesapKodu.KdvHesaplamadaOzelDurum.SqlKolonEkle() + ",\r\n" +
                           "                           ISLETMEHESAPTIPI = " + pHesapKodu.IsletmeHesapTipi.SqlKolonEkle() + ",\r\n" +
                           "                           ISLETMEHESAPOZETIGRUBU = " + pHesapKodu.IsletmeHesapOzetiGrubu.SqlKolonEkle() + ", \r\n" +
                           "                           PARACINSI = " + pHesapKodu.ParaCinsi.SqlKolonEkle() + ", \r\n" +
                           "                           BEYANNAMEDEGOSTERME= " + pHesapKodu.BeyannamedeGosterme.SqlKolonEkle() + ", \r\n" +
                           "                           HESAPTURU= " + pHesapKodu.HesapTuru.SqlKolonEkle() + ", \r\n" +
                           "                           SONKAYITKULLANICIID = " + pKullanici.SqlKolonEkle() + ", \r\n" +
                           "                           SONKAYITTARIHI = " + pKayitTarihi.SqlKolonEkle() + "\r\n" +
                           "                         WHERE ID=" + pHesapKodu.Id.SqlKolonEkle(), kurumKod);
                // Returns the caller's Id, not an ID read from the key lookup.
                lKayitYokIse = pHesapKodu.Id;
            }
            else
            {
                LinaIdReturn lReturn = new LinaIdReturn();
                // Insert branch: VtLinaId creates the row with only ID, FIRMAID, HESAPKODU,
                // ISLEMYILI, ISLEMKODU and SEVIYEKODU set, and returns the new key through
                // PkValue. The ID column is passed with value 0, so the key value comes back from
                // VtLinaId.
                lKayitYokIse = VtIslem.VtLinaId("MUH_TANITIM_PLAN", new LinaColumn { ColAd = "ID", ColValue = 0 }, GalvarexIdIslemTuru.IdArttirKeySabit, new List<LinaColumn>()
                {
                new LinaColumn{ ColAd = "FIRMAID", ColValue = pHesapKodu.FirmaId},
                new LinaColumn{ ColAd = "HESAPKODU", ColValue = pHesapKodu.HesapKodu},
                new LinaColumn{ ColAd = "ISLEMYILI", ColValue = pHesapKodu.IslemYili},
                new LinaColumn{ ColAd = "ISLEMKODU", ColValue = pHesapKodu.IslemKodu},
                new LinaColumn{ ColAd = "SEVIYEKODU", ColValue = pHesapKodu.SeviyeKodu},
                 }, null, kurumKod).PkValue;

                // Second step of the insert: fills the remaining columns and the ILKKAYIT* columns
                // on the new row, addressed by its new key, and writes the key columns again with
                // the same values. If this statement fails, the row created by VtLinaId keeps only
                // its key columns.
                VtIslem.ExecuteNonQuery("UPDATE MUH_TANITIM_PLAN SET \r\n" +
                          "                          FIRMAID =" + pHesapKodu.FirmaId.SqlKolonEkle() + ",\r\n" +
                          "                          ISLEMYILI =" + pHesapKodu.IslemYili.SqlKolonEkle() + ",\r\n" +
                          "                          HESAPKODU =" + pHesapKodu.HesapKodu.SqlKolonEkle() + ",\r\n" +
                          "                          ADI = " + pHesapKodu.HesapAdi.SqlKolonEkle() + ",\r\n" +
                          "                          BEYANNAMEADI = " + pHesapKodu.BeyannameAdi.SqlKolonEkle() + ",\r\n" +
                          "                          KDVHESAPKODU = " + pHesapKodu.KdvHesapKodu.SqlKolonEkle() + ",\r\n" +
                          "                          KDVHESAPKODUID = " + pHesapKodu.KdvHesapKoduID.SqlKolonEkle() + ",\r\n" +
                          "                          KDVORANI = " + pHesapKodu.KdvOrani.SqlKolonEkle() + ",\r\n" +
                          "                          BORCALACAK = " + pHesapKodu.BorcAlacak.SqlKolonEkle() + ",\r\n" +
                          "                          KDVHESAPLAMADAOZELDURUM = " + pHesapKodu.KdvHesaplamadaOzelDurum.SqlKolonEkle() + ",\r\n" +
                          "                          ISLETMEHESAPTIPI = " + pHesapKodu.IsletmeHesapTipi.SqlKolonEkle() + ",\r\n" +
                          "                          ISLETMEHESAPOZETIGRUBU = " + pHesapKodu.IsletmeHesapOzetiGrubu.SqlKolonEkle() + ", \r\n" +
                          "                          PARACINSI = " + pHesapKodu.ParaCinsi.SqlKolonEkle() + ", \r\n" +
                          "                          BEYANNAMEDEGOSTERME= " + pHesapKodu.BeyannamedeGosterme.SqlKolonEkle() + ",  \r\n" +
                          "                          HESAPTURU= " + pHesapKodu.HesapTuru.SqlKolonEkle() + ",  \r\n" +
                          "                          ILKKAYITKULLANICIID = " + pKullanici.SqlKolonEkle() + ", \r\n" +
                          "                          ILKKAYITTARIHI = " + pKayitTarihi.SqlKolonEkle() + "\r\n" +
                          "                         WHERE ID = " + lKayitYokIse.SqlKolonEkle(), kurumKod);
            }
            // Holds the caller's Id after an update and the new key after an insert.
            return lKayitYokIse;
        }

        /// <summary>
        /// Reads one row of V_HESAPPLANI by ID into a new HesapPlaniTanitimiCL. When no row
        /// matches, KayitVar stays false and the other fields keep their defaults. Unlike KayitOku,
        /// it fills HesapFormat but computes no totals, no next child number and no child check.
        /// </summary>
        public HesapPlaniTanitimiCL IdOku(long pID, string kurumKod)
        {
            HesapPlaniTanitimiCL lRecord = new HesapPlaniTanitimiCL();
            lRecord.KayitVar = false;
            string lSql;
            lSql = "SELECT * FROM V_HESAPPLANI WHERE ID =" + pID.SqlKolonEkle();
            DataTable vtTablo = VtIslem.ExecuteReader(lSql, kurumKod); vtTablo.TableName = "HESAPPLANI";
            if (vtTablo.Rows.Count > 0)
            {
                lRecord.Id = Lina.Common.ObjeDonustur.LinaLong(vtTablo.Rows[0]["ID"]);
                lRecord.FirmaId = Lina.Common.ObjeDonustur.LinaLong(vtTablo.Rows[0]["FIRMAID"]);
                lRecord.IslemYili = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["ISLEMYILI"]);
                lRecord.HesapKodu = Lina.Common.ObjeDonustur.LinaString(vtTablo.Rows[0]["HESAPKODU"]);
                lRecord.HesapAdi = Lina.Common.ObjeDonustur.LinaString(vtTablo.Rows[0]["ADI"]);
                lRecord.BeyannameAdi = Lina.Common.ObjeDonustur.LinaString(vtTablo.Rows[0]["BEYANNAMEADI"]);
                lRecord.IslemKodu = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["ISLEMKODU"]);
                lRecord.SeviyeKodu = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["SEVIYEKODU"]);
                // KDVHESAPKODU is read with ToString instead of LinaString. A database NULL
                // arrives as DBNull, and its ToString gives an empty string.
                lRecord.KdvHesapKodu = vtTablo.Rows[0]["KDVHESAPKODU"].ToString();
                lRecord.KdvHesapKoduID = Lina.Common.ObjeDonustur.LinaLong(vtTablo.Rows[0]["KDVHESAPKODUID"]);
                lRecord.KdvOrani = Lina.Common.ObjeDonustur.LinaDecimal(vtTablo.Rows[0]["KDVORANI"]);
                lRecord.BorcAlacak = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["BORCALACAK"]);
                lRecord.KdvHesaplamadaOzelDurum = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["KDVHESAPLAMADAOZELDURUM"]);
                lRecord.IsletmeHesapTipi = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["ISLETMEHESAPTIPI"]);
                lRecord.IsletmeHesapOzetiGrubu = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["ISLETMEHESAPOZETIGRUBU"]);
                lRecord.HesapFormat = Lina.Common.ObjeDonustur.LinaString(vtTablo.Rows[0]["HESAPFORMAT"]);
                lRecord.ParaCinsi = Lina.Common.ObjeDonustur.LinaString(vtTablo.Rows[0]["PARACINSI"]);
                lRecord.BeyannamedeGosterme = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["BEYANNAMEDEGOSTERME"]);
                lRecord.HesapTuru = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["HESAPTURU"]);
                lRecord.KayitVar = true;
            }
            return lRecord;
        }

        /// <summary>
        /// Finds a row of V_HESAPPLANI by firm, year and the HESAPFORMAT column, then reloads it
        /// through IdOku, so the result has the same fields as an ID lookup. When nothing matches,
        /// the freshly constructed record is returned and KayitVar is not set here.
        /// </summary>
        public HesapPlaniTanitimiCL KayitOku_HesapFormat(long pFirmaID, long pIslemYili, string pHesapFormat, string kurumKod)
        {
            HesapPlaniTanitimiCL lRecord = new HesapPlaniTanitimiCL();
            string lSql;
            lSql = "SELECT * \r\n" +
                            "                            FROM V_HESAPPLANI \r\n" +
                            "                            WHERE FIRMAID =" + pFirmaID.SqlKolonEkle() + " AND\r\n" +
                            "                                  ISLEMYILI =" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                            "                                  HESAPFORMAT =" + pHesapFormat.SqlKolonEkle();
            DataTable vtTablo = VtIslem.ExecuteReader(lSql, kurumKod);
            if (vtTablo.Rows.Count > 0)
            {
                // Only the ID of the first returned row is used. The query has no ORDER BY, so if
                // several rows share the format in that firm and year, which one is used depends
                // on the database's row order.
                lRecord = IdOku(Lina.Common.ObjeDonustur.LinaLong(vtTablo.Rows[0]["ID"]), kurumKod);
            }
            return lRecord;
        }

        /// <summary>
        /// Main read by firm, year and full code. Besides the row's own columns it derives movement
        /// totals and FisHareketGormus from the source chosen by pMuhasebeBeyanSekli, the next
        /// child number for group rows, and AltKayitVar. The navigation methods, KodaGoreOku and
        /// FirmadanFarkliHesapKodlariKayit all load records through this method.
        /// </summary>
        public HesapPlaniTanitimiCL KayitOku(long pFirmaID, long pIslemYili, string pHesapKodu, int pMuhasebeBeyanSekli, string kurumKod)
        {
            HesapPlaniTanitimiCL lRecord = new HesapPlaniTanitimiCL();
            // The three flags start false, so a missing row, or an existing row with no movements
            // or children, reports false.
            lRecord.FisHareketGormus = false;
            lRecord.KayitVar = false;
            lRecord.AltKayitVar = false;
            string lSql;
            lSql = "SELECT * \r\n" +
                            "                            FROM V_HESAPPLANI WHERE FIRMAID =" + pFirmaID.SqlKolonEkle() + " AND\r\n" +
                            "                                 ISLEMYILI =" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                            "                                 HESAPKODU =" + pHesapKodu.SqlKolonEkle();
            DataTable vtTablo = VtIslem.ExecuteReader(lSql, kurumKod);
            if (vtTablo.Rows.Count > 0)
            {
                lRecord.Id = Lina.Common.ObjeDonustur.LinaLong(vtTablo.Rows[0]["ID"]);
                lRecord.FirmaId = Lina.Common.ObjeDonustur.LinaLong(vtTablo.Rows[0]["FIRMAID"]);
                lRecord.IslemYili = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["ISLEMYILI"]);
                lRecord.HesapKodu = Lina.Common.ObjeDonustur.LinaString(vtTablo.Rows[0]["HESAPKODU"]);
                lRecord.HesapAdi = Lina.Common.ObjeDonustur.LinaString(vtTablo.Rows[0]["ADI"]);
                lRecord.BeyannameAdi = Lina.Common.ObjeDonustur.LinaString(vtTablo.Rows[0]["BEYANNAMEADI"]);
                lRecord.IslemKodu = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["ISLEMKODU"]);
                lRecord.SeviyeKodu = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["SEVIYEKODU"]);
                lRecord.KdvHesapKodu = vtTablo.Rows[0]["KDVHESAPKODU"].ToString();
                lRecord.KdvHesapKoduID = Lina.Common.ObjeDonustur.LinaLong(vtTablo.Rows[0]["KDVHESAPKODUID"]);
                lRecord.KdvOrani = Lina.Common.ObjeDonustur.LinaDecimal(vtTablo.Rows[0]["KDVORANI"]);
                lRecord.BorcAlacak = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["BORCALACAK"]);
                lRecord.KdvHesaplamadaOzelDurum = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["KDVHESAPLAMADAOZELDURUM"]);
                lRecord.IsletmeHesapTipi = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["ISLETMEHESAPTIPI"]);
                lRecord.IsletmeHesapOzetiGrubu = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["ISLETMEHESAPOZETIGRUBU"]);
                lRecord.BeyannamedeGosterme = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["BEYANNAMEDEGOSTERME"]);
                // The parts come from the view's ANAHESAP and DETAY1–DETAY4 columns rather than
                // from splitting the code string. They feed the child queries below.
                lRecord.AnaHesapKodu = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["ANAHESAP"]);
                lRecord.DetayKodu1 = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["DETAY1"]);
                lRecord.DetayKodu2 = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["DETAY2"]);
                lRecord.DetayKodu3 = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["DETAY3"]);
                lRecord.DetayKodu4 = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["DETAY4"]);
                lRecord.ParaCinsi = Lina.Common.ObjeDonustur.LinaString(vtTablo.Rows[0]["PARACINSI"]);
                lRecord.HesapTuru = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["HESAPTURU"]);
                //Fiş hareketi var mı?
                DataTable sqlTablo = null;
                // Value 1 sums BORC and ALACAK from V_FISDETAY for this firm, year and code.
                if (pMuhasebeBeyanSekli == 1)
                {
                    sqlTablo = VtIslem.ExecuteReader("SELECT SUM(BORC) as TOPLAMBORC, SUM(ALACAK) as TOPLAMALACAK FROM V_FISDETAY WHERE FIRMAID =" + pFirmaID.SqlKolonEkle() + " AND\r\n" +
                                  "                                  ISLEMYILI =" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                                  "                                  HESAPKODU =" + pHesapKodu.SqlKolonEkle(), kurumKod);
                }
                // Value 2 sums ALIS and SATIS from V_ISLETMEEVRAKDETAY and returns them under the
                // same TOPLAMBORC and TOPLAMALACAK names, so the reading code below serves both
                // values.
                if (pMuhasebeBeyanSekli == 2)
                {
                    sqlTablo = VtIslem.ExecuteReader("SELECT SUM(ALIS) as TOPLAMBORC, SUM(SATIS) as TOPLAMALACAK FROM V_ISLETMEEVRAKDETAY WHERE FIRMAID =" + pFirmaID.SqlKolonEkle() + " AND\r\n" +
                                 "                                  ISLEMYILI =" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                                 "                                  HESAPKODU =" + pHesapKodu.SqlKolonEkle(), kurumKod);
                }

                // An aggregate query without GROUP BY returns one row even when no movement
                // matches; in that case the sums are NULL.
                if (sqlTablo.Rows.Count > 0)
                {
                    lRecord.ToplamBorc = Lina.Common.ObjeDonustur.LinaDecimal(sqlTablo.Rows[0]["TOPLAMBORC"]);
                    lRecord.ToplamAlacak = Lina.Common.ObjeDonustur.LinaDecimal(sqlTablo.Rows[0]["TOPLAMALACAK"]);
                    // A row counts as having movements when the two sums add up to more than zero.
                    // For example, ToplamBorc 150 and ToplamAlacak 0 give 150 > 0, which sets
                    // FisHareketGormus.
                    if (lRecord.ToplamBorc + lRecord.ToplamAlacak > 0)
                    {
                        lRecord.FisHareketGormus = true;
                    }
                }
                lRecord.KayitVar = true;
                // SonDetayHesapKodu stays 0 when IslemKodu is not 0. Only rows with IslemKodu 0
                // get a suggested next child number.
                lRecord.SonDetayHesapKodu = 0;
                if (lRecord.IslemKodu == 0)
                {
                    int lDetay = 0;
                    // Each case takes the highest detail number among the direct children one
                    // level down. Direct children are rows with the same leading parts and a
                    // SEVIYEKODU one greater than this row's. Levels other than 1, 2 and 3 leave
                    // lDetay at 0.
                    switch (lRecord.SeviyeKodu)
                    {
                        case 1:
                            lDetay = Lina.Common.ObjeDonustur.LinaInt(VtIslem.ExecuteScalar("SELECT MAX(DETAY1) \r\n" +
                                                        "                                     FROM V_HESAPPLANI\r\n" +
                                                        "                                     WHERE FIRMAID =" + pFirmaID.SqlKolonEkle() + " AND\r\n" +
                                                        "                                           ISLEMYILI =" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                                                        "                                           ANAHESAP=" + lRecord.AnaHesapKodu.SqlKolonEkle() + " AND\r\n" +
                                                        "                                           SEVIYEKODU=2", kurumKod));
                            break;
                        case 2:
                            lDetay = Lina.Common.ObjeDonustur.LinaInt(VtIslem.ExecuteScalar("SELECT MAX(DETAY2) \r\n" +
                                                        "                                     FROM V_HESAPPLANI\r\n" +
                                                        "                                     WHERE FIRMAID =" + pFirmaID.SqlKolonEkle() + " AND\r\n" +
                                                        "                                           ISLEMYILI =" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                                                        "                                           ANAHESAP=" + lRecord.AnaHesapKodu.SqlKolonEkle() + " AND\r\n" +
                                                        "                                           DETAY1=" + lRecord.DetayKodu1.SqlKolonEkle() + " AND\r\n" +
                                                        "                                           SEVIYEKODU=3", kurumKod));
                            break;
                        case 3:
                            lDetay = Lina.Common.ObjeDonustur.LinaInt(VtIslem.ExecuteScalar("SELECT MAX(DETAY3) \r\n" +
                                                        "                                     FROM V_HESAPPLANI\r\n" +
                                                        "                                     WHERE FIRMAID =" + pFirmaID.SqlKolonEkle() + " AND\r\n" +
                                                        "                                           ISLEMYILI =" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                                                        "                                           ANAHESAP=" + lRecord.AnaHesapKodu.SqlKolonEkle() + " AND\r\n" +
                                                        "                                           DETAY1=" + lRecord.DetayKodu1.SqlKolonEkle() + " AND\r\n" +
                                                        "                                           DETAY2=" + lRecord.DetayKodu2.SqlKolonEkle() + " AND\r\n" +
                                                        "                                           SEVIYEKODU=4", kurumKod));
                            break;
                    }
                    // Example: a level-1 row for main account 120 whose level-2 children have
                    // DETAY1 values 1, 2 and 4 gets MAX 4, so the suggestion is 5; gaps below the
                    // maximum are not reused. A level outside 1–3 gives 0 + 1 = 1.
                    lRecord.SonDetayHesapKodu = lDetay + 1;
                }
                // Passes the code read from the row. It must be a full 19-character code, because
                // AltKayitKontrolu splits it with HesapKoduParcala.
                lRecord.AltKayitVar = AltKayitKontrolu(pFirmaID, pIslemYili, lRecord.HesapKodu, lRecord.SeviyeKodu, kurumKod);
            }
            return lRecord;
        }

        /// <summary>
        /// Returns the same kind of record as KayitOku, but gathers the row, its totals and the
        /// next child number in one query against MUH_TANITIM_PLAN. The totals come from
        /// MUH_HESAP_TOPLAM. The next child number is taken from the CASE for levels 1–3, whatever
        /// the row's IslemKodu.
        /// </summary>
        public HesapPlaniTanitimiCL HesapPlaniKayitOku(long pFirmaID, long pIslemYili, string pHesapKodu, int pMuhasebeBeyanSekli, string kurumKod)
        {
            HesapPlaniTanitimiCL lRecord = new HesapPlaniTanitimiCL();
            lRecord.FisHareketGormus = false;
            lRecord.KayitVar = false;
            lRecord.AltKayitVar = false;
            // The code is split before the query because the child subqueries need its parts.
            // pHesapKodu must therefore be a full code of at least 19 characters, or Substring
            // throws.
            HesapPlaniParcalaCL lParca = HesapKoduParcala(pHesapKodu);
            string lSql;
            // The CASE picks the child subquery by the row's SEVIYEKODU, following the same rule
            // as the switch in KayitOku. For a level outside 1–3 no branch matches and
            // SONHESAPKODU is NULL.
            lSql = "SELECT ID, HESAPKODU, ADI, BEYANNAMEADI, ISLEMKODU, SEVIYEKODU, KDVHESAPKODUID, KDVHESAPKODU, KDVORANI, BORCALACAK,\r\n" +
                                "                                KDVHESAPLAMADAOZELDURUM, BEYANNAMEDEGOSTERME, ISLETMEHESAPTIPI, ISLETMEHESAPOZETIGRUBU, PARACINSI, HESAPTURU,\r\n" +
                                "                                (SELECT SUM(BORC)\r\n" +
                                "                                 FROM MUH_HESAP_TOPLAM\r\n" +
                                "                                 WHERE FIRMAID=" + pFirmaID.SqlKolonEkle() + " AND\r\n" +
                                "                                       ISLEMYILI=" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                                "                                       HESAPKODU=" + pHesapKodu.SqlKolonEkle() + ") AS TOPLAMBORC,\r\n" +
                                "                               (SELECT SUM(ALACAK)\r\n" +
                                "                                 FROM MUH_HESAP_TOPLAM\r\n" +
                                "                                 WHERE FIRMAID=" + pFirmaID.SqlKolonEkle() + " AND\r\n" +
                                "                                       ISLEMYILI=" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                                "                                       HESAPKODU=" + pHesapKodu.SqlKolonEkle() + ") AS TOPLAMALACAK,\r\n" +
                                "                                CASE SEVIYEKODU WHEN 1 THEN (SELECT MAX(DETAY1)\r\n" +
                                "                                                            FROM V_HESAPPLANI\r\n" +
                                "                                                            WHERE FIRMAID =" + pFirmaID.SqlKolonEkle() + " AND\r\n" +
                                "                                                            ISLEMYILI =" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                                "                                                            ANAHESAP=" + lParca.AnaHesapKodu.SqlKolonEkle() + " AND\r\n" +
                                "                                                            SEVIYEKODU=2)\r\n" +
                                "                                                WHEN 2 THEN (SELECT MAX(DETAY2)\r\n" +
                                "                                                            FROM V_HESAPPLANI\r\n" +
                                "                                                            WHERE FIRMAID =" + pFirmaID.SqlKolonEkle() + " AND\r\n" +
                                "                                                            ISLEMYILI =" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                                "                                                            ANAHESAP=" + lParca.AnaHesapKodu.SqlKolonEkle() + " AND\r\n" +
                                "                                                            DETAY1=" + lParca.DetayKodu1.SqlKolonEkle() + " AND\r\n" +
                                "                                                            SEVIYEKODU=3)\r\n" +
                                "                                                WHEN 3 THEN (SELECT MAX(DETAY3)\r\n" +
                                "                                                            FROM V_HESAPPLANI\r\n" +
                                "                                                            WHERE FIRMAID =" + pFirmaID.SqlKolonEkle() + " AND\r\n" +
                                "                                                            ISLEMYILI =" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                                "                                                            ANAHESAP=" + lParca.AnaHesapKodu.SqlKolonEkle() + " AND\r\n" +
                                "                                                            DETAY1=" + lParca.DetayKodu1.SqlKolonEkle() + " AND\r\n" +
                                "                                                            DETAY2=" + lParca.DetayKodu2.SqlKolonEkle() + " AND\r\n" +
                                "                                                            SEVIYEKODU=4)\r\n" +
                                "                                                 END SONHESAPKODU\r\n" +
                                "                         FROM   MUH_TANITIM_PLAN\r\n" +
                                "                         WHERE FIRMAID=" + pFirmaID.SqlKolonEkle() + " AND\r\n" +
                                "                               ISLEMYILI=" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                                "                               HESAPKODU=" + pHesapKodu.SqlKolonEkle();
            DataTable vtTablo = VtIslem.ExecuteReader(lSql, kurumKod);
            if (vtTablo.Rows.Count > 0)
            {
                lRecord.Id = Lina.Common.ObjeDonustur.LinaLong(vtTablo.Rows[0]["ID"]);
                lRecord.HesapKodu = Lina.Common.ObjeDonustur.LinaString(vtTablo.Rows[0]["HESAPKODU"]);
                lRecord.HesapAdi = Lina.Common.ObjeDonustur.LinaString(vtTablo.Rows[0]["ADI"]);
                lRecord.BeyannameAdi = Lina.Common.ObjeDonustur.LinaString(vtTablo.Rows[0]["BEYANNAMEADI"]);
                lRecord.IslemKodu = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["ISLEMKODU"]);
                lRecord.SeviyeKodu = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["SEVIYEKODU"]);
                lRecord.KdvHesapKodu = vtTablo.Rows[0]["KDVHESAPKODU"].ToString();
                lRecord.KdvHesapKoduID = Lina.Common.ObjeDonustur.LinaLong(vtTablo.Rows[0]["KDVHESAPKODUID"]);
                lRecord.KdvOrani = Lina.Common.ObjeDonustur.LinaDecimal(vtTablo.Rows[0]["KDVORANI"]);
                lRecord.BorcAlacak = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["BORCALACAK"]);
                lRecord.KdvHesaplamadaOzelDurum = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["KDVHESAPLAMADAOZELDURUM"]);
                lRecord.IsletmeHesapTipi = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["ISLETMEHESAPTIPI"]);
                lRecord.IsletmeHesapOzetiGrubu = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["ISLETMEHESAPOZETIGRUBU"]);
                lRecord.BeyannamedeGosterme = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["BEYANNAMEDEGOSTERME"]);
                lRecord.ParaCinsi = Lina.Common.ObjeDonustur.LinaString(vtTablo.Rows[0]["PARACINSI"]);
                lRecord.HesapTuru = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["HESAPTURU"]);
                //Fiş hareketi var mı?
                lRecord.ToplamBorc = Lina.Common.ObjeDonustur.LinaDecimal(vtTablo.Rows[0]["TOPLAMBORC"]);
                lRecord.ToplamAlacak = Lina.Common.ObjeDonustur.LinaDecimal(vtTablo.Rows[0]["TOPLAMALACAK"]);
                lRecord.ToplamBorc = Lina.Common.ObjeDonustur.LinaDecimal(vtTablo.Rows[0]["TOPLAMBORC"]);
                lRecord.ToplamAlacak = Lina.Common.ObjeDonustur.LinaDecimal(vtTablo.Rows[0]["TOPLAMALACAK"]);
                // Same movement rule as KayitOku: the two sums must add up to more than zero.
                if (lRecord.ToplamBorc + lRecord.ToplamAlacak > 0)
                {
                    lRecord.FisHareketGormus = true;
                }
                lRecord.KayitVar = true;
                // The child maximum plus one. For example, a level-2 row whose children have
                // DETAY2 values 3 and 7 gets 8.
                lRecord.SonDetayHesapKodu = Lina.Common.ObjeDonustur.LinaInt(vtTablo.Rows[0]["SONHESAPKODU"]) + 1;
                // Uses the code stored in the row, as KayitOku does, so one more query runs after
                // the combined one.
                lRecord.AltKayitVar = AltKayitKontrolu(pFirmaID, pIslemYili, lRecord.HesapKodu, lRecord.SeviyeKodu, kurumKod);
            }
            return lRecord;
        }

        /// <summary>
        /// Steps back to the nearest lower code in MUH_TANITIM_PLAN for the same firm and year,
        /// then loads it in full through KayitOku. Codes compare as strings. For codes built by
        /// HesapKoduOlustur every part has a fixed width, so string order follows the numeric order
        /// of the parts.
        /// </summary>
        public HesapPlaniTanitimiCL Onceki_Kayit(long pFirmaKodu, long pIslemYili, string pHesapKodu, int pMuhasebeBeyanSekli, string kurumKod)
        {
            HesapPlaniTanitimiCL lRecord = new HesapPlaniTanitimiCL();
            // Takes the MAX over codes strictly below the current one. lSql holds the code that
            // was found, not SQL text.
            string lSql = Lina.Common.ObjeDonustur.LinaString(VtIslem.ExecuteScalar("SELECT MAX(HESAPKODU) as sonkod FROM MUH_TANITIM_PLAN WHERE FIRMAID =" + pFirmaKodu.SqlKolonEkle() +
                                                                                         " AND\r\n" +
                                                                                   "                                                                                   ISLEMYILI =" + pIslemYili.SqlKolonEkle() +
                                                                                         " AND\r\n" +
                                                                                   "                                                                                   HESAPKODU <" + pHesapKodu.SqlKolonEkle(), kurumKod));
            // KayitOku reports KayitVar false for a code that has no row.
            lRecord = KayitOku(pFirmaKodu, pIslemYili, lSql, pMuhasebeBeyanSekli, kurumKod);
            return lRecord;
        }

        /// <summary>
        /// Mirror of Onceki_Kayit: the MIN over codes strictly above the current one gives the next
        /// code in string order, and KayitOku then loads it.
        /// </summary>
        public HesapPlaniTanitimiCL Sonraki_Kayit(long pFirmaKodu, long pIslemYili, string pHesapKodu, int pMuhasebeBeyanSekli, string kurumKod)
        {
            HesapPlaniTanitimiCL lRecord = new HesapPlaniTanitimiCL();
            string lSql = Lina.Common.ObjeDonustur.LinaString(VtIslem.ExecuteScalar("SELECT MIN(HESAPKODU) as sonkod FROM MUH_TANITIM_PLAN WHERE FIRMAID =" + pFirmaKodu.SqlKolonEkle() +
                                                                                         " AND\r\n" +
                                                                                   "                                                                                   ISLEMYILI =" + pIslemYili.SqlKolonEkle() +
                                                                                         " AND\r\n" +
                                                                                   "                                                                                   HESAPKODU >" + pHesapKodu.SqlKolonEkle(), kurumKod));
            lRecord = KayitOku(pFirmaKodu, pIslemYili, lSql, pMuhasebeBeyanSekli, kurumKod);
            return lRecord;
        }

        /// <summary>
        /// Loads the lowest code of the firm and year through KayitOku.
        /// </summary>
        public HesapPlaniTanitimiCL Ilk_Kayit(long pFirmaKodu, long pIslemYili, int pMuhasebeBeyanSekli, string kurumKod)
        {
            HesapPlaniTanitimiCL lRecord = new HesapPlaniTanitimiCL();
            string lSql = Lina.Common.ObjeDonustur.LinaString(VtIslem.ExecuteScalar("SELECT MIN(HESAPKODU) as sonkod FROM MUH_TANITIM_PLAN WHERE FIRMAID =" + pFirmaKodu.SqlKolonEkle() +
                                                                                         " AND\r\n" +
                                                                                   "                                                                                   ISLEMYILI =" + pIslemYili.SqlKolonEkle(), kurumKod));
            lRecord = KayitOku(pFirmaKodu, pIslemYili, lSql, pMuhasebeBeyanSekli, kurumKod);
            return lRecord;
        }
        /// <summary>
        /// Loads the highest code of the firm and year through KayitOku.
        /// </summary>
        public HesapPlaniTanitimiCL Son_Kayit(long pFirmaKodu, long pIslemYili, int pMuhasebeBeyanSekli, string kurumKod)
        {
            HesapPlaniTanitimiCL lRecord = new HesapPlaniTanitimiCL();
            string lSql = Lina.Common.ObjeDonustur.LinaString(VtIslem.ExecuteScalar("SELECT MAX(HESAPKODU) as sonkod \r\n" +
                            "                            FROM MUH_TANITIM_PLAN \r\n" +
                            "                            WHERE FIRMAID =" + pFirmaKodu.SqlKolonEkle() + " AND\r\n" +
                            "                                  ISLEMYILI =" + pIslemYili.SqlKolonEkle(), kurumKod));
            lRecord = KayitOku(pFirmaKodu, pIslemYili, lSql, pMuhasebeBeyanSekli, kurumKod);
            return lRecord;
        }

        /// <summary>
        /// Deletes one plan row by ID only when no document line refers to it, and reports the
        /// outcome in IptalBasariliBasarisiz. A value of 1 means the row is referenced and was
        /// kept; 0 means the DELETE ran. For a pMuhasebeBeyanSekli other than 1 or 2, neither
        /// branch runs and 0 is returned without any delete.
        /// </summary>
        public HesapPlaniTanitimiCL Kayit_Iptal(long pFirmaKodu, long pIslemYili, long pHesapKoduId, int pMuhasebeBeyanSekli, string kurumKod)
        {
            HesapPlaniTanitimiCL lRecord = new HesapPlaniTanitimiCL();
            string lSql;
            lRecord.IptalBasariliBasarisiz = 0;
            if (pMuhasebeBeyanSekli == 1)
            {
                // The usage count checks HESAPKODUID in MUH_FIS_DETAY across all firms and years,
                // while the DELETE below is also limited to the given firm and year. If the ID
                // belongs to another firm or year, the DELETE removes nothing and 0 is still
                // returned.
                if (Lina.Common.ObjeDonustur.LinaLong(VtIslem.ExecuteScalar("SELECT COUNT(HESAPKODUID) FROM MUH_FIS_DETAY WHERE HESAPKODUID=" + pHesapKoduId.SqlKolonEkle(), kurumKod)) > 0)
                {
                    lRecord.IptalBasariliBasarisiz = 1;
                }
                else
                {
                    lSql = "DELETE FROM MUH_TANITIM_PLAN WHERE FIRMAID =" + pFirmaKodu.SqlKolonEkle() + " AND\r\n" +
                                   "                                  ISLEMYILI =" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                                   "                                  ID =" + pHesapKoduId.SqlKolonEkle();
                    VtIslem.ExecuteNonQuery(lSql, kurumKod);
                    lRecord.IptalBasariliBasarisiz = 0;
                }
            }
            // Value 2 applies the same rule against MUH_ISLETME_EVRAKGIRISI.
            if (pMuhasebeBeyanSekli == 2)
            {
                if (Lina.Common.ObjeDonustur.LinaLong(VtIslem.ExecuteScalar("SELECT COUNT(HESAPKODUID) FROM MUH_ISLETME_EVRAKGIRISI WHERE HESAPKODUID=" + pHesapKoduId.SqlKolonEkle(), kurumKod)) > 0)
                {
                    lRecord.IptalBasariliBasarisiz = 1;
                }
                else
                {
                    lSql = "DELETE FROM MUH_TANITIM_PLAN WHERE FIRMAID =" + pFirmaKodu.SqlKolonEkle() + " AND\r\n" +
                                  "                                  ISLEMYILI =" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                                  "                                  ID =" + pHesapKoduId.SqlKolonEkle();
                    VtIslem.ExecuteNonQuery(lSql, kurumKod);
                    lRecord.IptalBasariliBasarisiz = 0;
                }
            }
            return lRecord;
        }

        /// <summary>
        /// Collects the names of an account and of each of its ancestors. It builds the full code
        /// of every prefix level with HesapKoduOlustur, zero-filling the deeper parts, and reads
        /// each level through KayitOku, keeping only HesapAdi. pPlan must carry FirmaId, IslemYili,
        /// MuhasebeBeyanSekli and the parts.
        /// </summary>
        public HesapPlaniTanitimiCL KodaGoreOku(HesapPlaniTanitimiCL pPlan, string kurumKod)
        {
            HesapPlaniTanitimiCL lHesapKisa = new HesapPlaniTanitimiCL();
            HesapPlaniTanitimiCL lRecord = new HesapPlaniTanitimiCL();
            string lSql;
            // Example: parts 120, 1, 3, 0, 0 read "1200000000000000000" for AnaHesapAdi,
            // "1200001000000000000" for DetayAdi1 and "1200001000300000000" for DetayAdi2;
            // DetayAdi3 and DetayAdi4 are not set.
            lSql = HesapKoduOlustur(pPlan.AnaHesapKodu, 0, 0, 0, 0);
            lRecord = KayitOku(pPlan.FirmaId, pPlan.IslemYili, lSql, pPlan.MuhasebeBeyanSekli, kurumKod);
            lHesapKisa.AnaHesapAdi = lRecord.HesapAdi;
            // Each level is a full KayitOku call, including its totals and child queries, so the
            // number of queries grows with the depth of the account.
            if (pPlan.DetayKodu1 > 0)
            {
                lSql = HesapKoduOlustur(pPlan.AnaHesapKodu, pPlan.DetayKodu1, 0, 0, 0);
                lRecord = KayitOku(pPlan.FirmaId, pPlan.IslemYili, lSql, pPlan.MuhasebeBeyanSekli, kurumKod);
                lHesapKisa.DetayAdi1 = lRecord.HesapAdi;
            }
            if (pPlan.DetayKodu2 > 0)
            {
                lSql = HesapKoduOlustur(pPlan.AnaHesapKodu, pPlan.DetayKodu1, pPlan.DetayKodu2, 0, 0);
                lRecord = KayitOku(pPlan.FirmaId, pPlan.IslemYili, lSql, pPlan.MuhasebeBeyanSekli, kurumKod);
                lHesapKisa.DetayAdi2 = lRecord.HesapAdi;
            }
            if (pPlan.DetayKodu3 > 0)
            {
                lSql = HesapKoduOlustur(pPlan.AnaHesapKodu, pPlan.DetayKodu1, pPlan.DetayKodu2, pPlan.DetayKodu3, 0);
                lRecord = KayitOku(pPlan.FirmaId, pPlan.IslemYili, lSql, pPlan.MuhasebeBeyanSekli, kurumKod);
                lHesapKisa.DetayAdi3 = lRecord.HesapAdi;
            }
            if (pPlan.DetayKodu4 > 0)
            {
                lSql = HesapKoduOlustur(pPlan.AnaHesapKodu, pPlan.DetayKodu1, pPlan.DetayKodu2, pPlan.DetayKodu3, pPlan.DetayKodu4);
                lRecord = KayitOku(pPlan.FirmaId, pPlan.IslemYili, lSql, pPlan.MuhasebeBeyanSekli, kurumKod);
                lHesapKisa.DetayAdi4 = lRecord.HesapAdi;
            }
            // Only the name fields of lHesapKisa are filled; its other fields keep their defaults.
            return lHesapKisa;
        }

        /// <summary>
        /// Builds a DataSet named DATASET with four tables, in this order: HESAPPLANI (filtered
        /// plan rows with display labels), STOKKART and CARIKART (the firm's card lists), and
        /// DIREKTOR (one row of signatory and general-parameter values). The HESAPPLANI filters
        /// come from pHesap: a name substring and a code prefix built from its parts.
        /// </summary>
        public DataSet Liste(HesapPlaniTanitimiCL pHesap, string kurumKod)
        {
            DataSet dstmp = new DataSet();
            dstmp.DataSetName = "DATASET";
            string lHesap = "";
            string lSql = "";
            // lHesap is empty when every part is zero, which turns off the code filter below.
            lHesap = HesapKoduBirlestir(pHesap.AnaHesapKodu, pHesap.DetayKodu1, pHesap.DetayKodu2, pHesap.DetayKodu3, pHesap.DetayKodu4);
            DataTable datTablo = null;
            // The CASE columns add display labels. ISLEMKODU 0 at level 1 is 'Kebir', ISLEMKODU 0
            // at a deeper level is 'Grup', and ISLEMKODU 1 is 'Muavin'. BORCALACAK 1, 2 and 0
            // become 'B', 'A' and 'B/A', and ISLETMEHESAPTIPI 1 and 2 get their two labels. Any
            // other value gives a NULL label.
            lSql = "SELECT /* + PARALLEL */ H.*,\r\n" +
                            "                     CASE WHEN H.ISLEMKODU=0 AND H.SEVIYEKODU=1  THEN 'Kebir'\r\n" +
                            "                     WHEN H.ISLEMKODU=0 AND H.SEVIYEKODU>1  THEN 'Grup'\r\n" +
                            "                     WHEN H.ISLEMKODU=1  THEN 'Muavin' END ISLEMADI,\r\n" +
                            "                     CASE WHEN H.BORCALACAK=1 THEN 'B' WHEN H.BORCALACAK=2 THEN 'A' WHEN H.BORCALACAK=0 THEN 'B/A' END BORCALACAKTEXT,\r\n" +
                            "                     CASE WHEN H.ISLETMEHESAPTIPI=1 THEN 'ALIŞ-Gider' WHEN H.ISLETMEHESAPTIPI=2 THEN 'SATIŞ-Gelir' END ISLETMEHESAPTIPIADI\r\n" +
                            "                     FROM V_HESAPPLANI H\r\n" +
                            "                     WHERE H.FIRMAID =" + pHesap.FirmaId.SqlKolonEkle() + " AND\r\n" +
                            "                           H.ISLEMYILI =" + pHesap.IslemYili.SqlKolonEkle();
            // A non-empty HesapAdi becomes a contains-match: "kasa" is wrapped as "%kasa%" before
            // being passed to LIKE.
            if (Lina.Common.ObjeDonustur.LinaString(pHesap.HesapAdi).Length > 0)
            {
                string lAdi = "";
                lAdi = pHesap.HesapAdi;
                lAdi = "%" + lAdi + "%";
                lSql = lSql + " AND ADI LIKE " + lAdi.SqlKolonEkle();
            }
            if (Lina.Common.ObjeDonustur.LinaString(lHesap).Length > 0)
            {
                // lHesapKarakter is the length of the prefix up to the deepest non-zero part: 3
                // for the main part, then 7, 11, 15 and 19, with later checks overriding earlier
                // ones. Example: parts 120, 1, 0, 0, 0 give lHesap "1200001" and a length of 7, so
                // SUBSTR(HESAPKODU,1,7) is compared with that prefix.
                int lHesapKarakter = 0;
                if (pHesap.AnaHesapKodu > 0)
                {
                    lHesapKarakter = 3;
                }
                if (pHesap.DetayKodu1 > 0)
                {
                    lHesapKarakter = 7;
                }
                if (pHesap.DetayKodu2 > 0)
                {
                    lHesapKarakter = 11;
                }
                if (pHesap.DetayKodu3 > 0)
                {
                    lHesapKarakter = 15;
                }
                if (pHesap.DetayKodu4 > 0)
                {
                    lHesapKarakter = 19;
                }
                // The comparison matches only when this length equals lHesap's length. That holds
                // when the non-zero parts run contiguously from the left, because
                // HesapKoduBirlestir skips zero parts.
                lSql = lSql + " AND SUBSTR(HESAPKODU,1," + lHesapKarakter.SqlKolonEkle() + ")=" + lHesap;
            }
            // Code order lists a parent before its children, since a parent's code equals its
            // child's leading parts followed by zeros.
            lSql = lSql + " ORDER BY HESAPKODU";
            datTablo = VtIslem.ExecuteReader(lSql, kurumKod);
            datTablo.TableName = "HESAPPLANI";
            dstmp.Tables.Add(datTablo);

            //Stok Kartları

            DataTable datTablo1 = new DataTable();
            // Failures of the card queries are caught without rethrowing, so the dataset is still
            // produced. On failure, the empty table created above takes the query result's place
            // under the same name.
            try
            {
                // Filters by firm only, with no year condition, and orders by KODU and then ID.
                lSql = "SELECT /* + PARALLEL */ *\r\n" +
                         "                         FROM V_STOKKART \r\n" +
                         "                         WHERE FIRMAID=" + pHesap.FirmaId.SqlKolonEkle() + "\r\n" +
                         "                         ORDER BY KODU, ID";
                datTablo1 = VtIslem.ExecuteReader(lSql, kurumKod);
            }
            catch (System.Exception)
            {
            }
            // The name is set after the try, so it applies to whichever table object datTablo1
            // ends up holding.
            datTablo1.TableName = "STOKKART";
            dstmp.Tables.Add(datTablo1);

            //Cari Kartları

            DataTable datTablo2 = new DataTable();
            // Same fallback as for the stock cards, here for V_CARIKART.
            try
            {
                lSql = "SELECT /* + PARALLEL */ *\r\n" +
                        "                         FROM V_CARIKART\r\n" +
                        "                         WHERE FIRMAID=" + pHesap.FirmaId.SqlKolonEkle() + "\r\n" +
                        "                         ORDER BY KODU, ID";
                datTablo2 = VtIslem.ExecuteReader(lSql, kurumKod);
            }
            catch (System.Exception)
            {
            }
            datTablo2.TableName = "CARIKART";
            dstmp.Tables.Add(datTablo2);

            //Firma Bilgileri
            DataTable _datFirma = new DataTable();
            // The DIREKTOR table is built by hand with thirteen columns, so its shape is fixed
            // even when no signatory or parameter row exists.
            _datFirma.Columns.Add("DIREKTORADISOYADI", typeof(string));
            _datFirma.Columns.Add("DIREKTORSEKRETER", typeof(string));
            _datFirma.Columns.Add("DIREKTORKIMLIK", typeof(long));
            _datFirma.Columns.Add("DIREKTORTCKIMLIK", typeof(long));
            _datFirma.Columns.Add("DIREKTORPASAPORTNO", typeof(string));
            _datFirma.Columns.Add("DIREKTOREVADRESI", typeof(string));
            _datFirma.Columns.Add("DIREKTORUYRUGU", typeof(string));
            _datFirma.Columns.Add("FISDETAYSIRALAMASEKLI", typeof(string));
            _datFirma.Columns.Add("FISBORCALACAKUYARISIVERMESIN", typeof(string));
            _datFirma.Columns.Add("KURUMSALEPOSTA", typeof(string));
            _datFirma.Columns.Add("KURUMSALSIFRE", typeof(string));
            _datFirma.Columns.Add("KURUMSALHOST", typeof(string));
            _datFirma.Columns.Add("KURUMSALPORT", typeof(string));
            // Selects the firm's current signatories: rows with no leaving date and
            // IMZAYETKILISI=1. The CASE maps DIREKTORSEKRETER codes 0–5 to role titles, with 1, 4
            // and 5 all giving 'DİREKTÖR'.
            lSql = "SELECT ADI, SOYADI, KIMLIK, TCKIMLIK, PASAPORT, EVADRESI,UYRUGU,\r\n" +
                            "                            CASE DIREKTORSEKRETER  WHEN 0 THEN 'İŞLETME SAHİBİ' WHEN 1 THEN 'DİREKTÖR' \r\n" +
                            "                                                   WHEN 2 THEN 'SEKRETER'\r\n" +
                            "                                                   WHEN 3 THEN 'HİSSEDAR'\r\n" +
                            "                                                   WHEN 4 THEN 'DİREKTÖR'\r\n" +
                            "                                                   WHEN 5 THEN 'DİREKTÖR' END AS DIREKTORSEKRETER \r\n" +
                            "                                FROM V_PERSONEL \r\n" +
                            "                                WHERE FIRMAID =" + Lina.Common.ObjeDonustur.LinaLong(pHesap.FirmaId).ToString() + " AND\r\n" +
                            "                                      ISAYRILISTARIHI IS NULL AND IMZAYETKILISI=1";
            DataTable datFirma = null;
            datFirma = VtIslem.ExecuteReader(lSql, kurumKod);
            datFirma.TableName = "PERSONEL";
            // One placeholder row is added first with eight values. DataTable.Rows.Add fills the
            // remaining five columns with their defaults, and both loops below write into this row
            // 0.
            _datFirma.Rows.Add("", "", 0, 0, "", "", "", "");
            // Only the first signatory row is copied, because the break stops the loop. With
            // several signatories, which one is copied depends on the unordered row order of the
            // query.
            foreach (DataRow datRow in datFirma.Rows)
            {
                _datFirma.Rows[0]["DIREKTORADISOYADI"] = Lina.Common.ObjeDonustur.LinaString(datRow["ADI"]) + " " + Lina.Common.ObjeDonustur.LinaString(datRow["SOYADI"]);
                _datFirma.Rows[0]["DIREKTORKIMLIK"] = Lina.Common.ObjeDonustur.LinaLong(datRow["KIMLIK"]);
                _datFirma.Rows[0]["DIREKTORTCKIMLIK"] = Lina.Common.ObjeDonustur.LinaLong(datRow["TCKIMLIK"]);
                _datFirma.Rows[0]["DIREKTORPASAPORTNO"] = Lina.Common.ObjeDonustur.LinaString(datRow["PASAPORT"]);
                _datFirma.Rows[0]["DIREKTOREVADRESI"] = Lina.Common.ObjeDonustur.LinaString(datRow["EVADRESI"]);
                _datFirma.Rows[0]["DIREKTORUYRUGU"] = Lina.Common.ObjeDonustur.LinaString(datRow["UYRUGU"]);
                _datFirma.Rows[0]["DIREKTORSEKRETER"] = Lina.Common.ObjeDonustur.LinaString(datRow["DIREKTORSEKRETER"]);
                break;
            }

            //Genel paramlardan
            lSql = "SELECT FISDETAYSIRALAMASEKLI, FISBORCALACAKUYARISIVERMESIN, MAILADRESI, SIFRE, HOST, PORT FROM MUH_GENELPARAM WHERE ID=1";
            // General parameters come from the MUH_GENELPARAM row with ID 1. The loop has no
            // break, so if several rows came back, the last one would win. The integer settings
            // are stored into string columns of row 0.
            DataTable datGenel = VtIslem.ExecuteReader(lSql, kurumKod);
            datGenel.TableName = "GENEL";
            foreach (DataRow datRow in datGenel.Rows)
            {
                _datFirma.Rows[0]["FISDETAYSIRALAMASEKLI"] = Lina.Common.ObjeDonustur.LinaInt(datRow["FISDETAYSIRALAMASEKLI"]);
                _datFirma.Rows[0]["FISBORCALACAKUYARISIVERMESIN"] = Lina.Common.ObjeDonustur.LinaInt(datRow["FISBORCALACAKUYARISIVERMESIN"]);
                _datFirma.Rows[0]["KURUMSALEPOSTA"] = Lina.Common.ObjeDonustur.LinaString(datRow["MAILADRESI"]);
                _datFirma.Rows[0]["KURUMSALSIFRE"] = Lina.Common.ObjeDonustur.LinaString(datRow["SIFRE"]);
                _datFirma.Rows[0]["KURUMSALHOST"] = Lina.Common.ObjeDonustur.LinaString(datRow["HOST"]);
                _datFirma.Rows[0]["KURUMSALPORT"] = Lina.Common.ObjeDonustur.LinaString(datRow["PORT"]);
            }
            _datFirma.TableName = "DIREKTOR";
            dstmp.Tables.Add(_datFirma);
            return dstmp;
        }

        /// <summary>
        /// Lists detail accounts (ISLEMKODU 1) of a firm and year whose debit plus credit total in
        /// MUH_HESAP_TOPLAM is above zero. Rows with ANAHESAP 191 or 391 are left out, and the
        /// result is ordered by code.
        /// </summary>
        public DataTable AktifHesapPlaniListesi(long pFirmaId, int pIslemYili, string kurumKod)
        {
            // The query starts from the totals table, and the conditions on H in WHERE drop totals
            // rows that have no plan row, so the LEFT JOIN acts as an inner join. DISTINCT
            // collapses several totals rows that join to the same plan row.
            DataTable datTablo = VtIslem.ExecuteReader("SELECT DISTINCT H.ID, H.ID AS HESAPKODUID, H.HESAPKODU, H.HESAPFORMAT, H.ADI, H.ISLEMKODU,\r\n" +
                    "                            CASE WHEN H.ISLEMKODU=0 AND H.SEVIYEKODU=1  THEN 'Kebir' WHEN H.ISLEMKODU=0 AND H.SEVIYEKODU>1  THEN 'Grup' WHEN H.ISLEMKODU=1  THEN 'Muavin' END ISLEMADI,\r\n" +
                    "                            H.KDVORANI, H.KDVHESAPKODUID, H.ANAHESAP, H.KDVHESAPLAMADAOZELDURUM, H.BORCALACAK, H.KDVHESAPFORMAT, H.PARACINSI,\r\n" +
                    "                            CASE WHEN H.BORCALACAK=1 THEN 'B' WHEN H.BORCALACAK=2 THEN 'A' WHEN H.BORCALACAK=0 THEN 'B/A' END BORCALACAKTEXT\r\n" +
                    "                            FROM MUH_HESAP_TOPLAM T LEFT JOIN V_HESAPPLANI H ON T.HESAPKODU=H.HESAPKODU AND T.FIRMAID=H.FIRMAID AND T.ISLEMYILI=H.ISLEMYILI\r\n" +
                    "                            WHERE T.FIRMAID=" + pFirmaId.SqlKolonEkle() + " AND\r\n" +
                    "                                  T.ISLEMYILI=" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                    "                                  NVL(T.BORC,0)+NVL(T.ALACAK,0)>0 AND\r\n" +
                    "                                  H.ISLEMKODU=1 AND\r\n" +
                    "                                  H.ANAHESAP NOT IN(191,391)\r\n" +
                    "                            ORDER BY H.HESAPKODU", kurumKod);
            datTablo.TableName = "HESAPPLANI";
            return datTablo;
        }

        /// <summary>
        /// Tells whether a code has child rows by counting rows of V_HESAPPLANI that share its
        /// leading parts down to pSeviye. The count includes the row itself, so the result is true
        /// only when more than one row matches.
        /// </summary>
        public bool AltKayitKontrolu(long pFirmaKodu, long pIslemYili, string pHesapKodu, int pSeviye, string kurumKod)
        {
            // pHesapKodu must be a full code of at least 19 characters for the split.
            HesapPlaniParcalaCL lHesap = HesapKoduParcala(pHesapKodu);
            string lSql = "SELECT COUNT(HESAPKODU) AS ADET \r\n" +
                            "                            FROM V_HESAPPLANI \r\n" +
                            "                            WHERE FIRMAID =" + pFirmaKodu.SqlKolonEkle() + " AND\r\n" +
                            "                                  ISLEMYILI =" + pIslemYili.SqlKolonEkle();
            // Example: for level 1 and code "1200000000000000000", the count covers every row with
            // ANAHESAP 120. A main row plus two sub-accounts gives 3, so the result is true; a
            // main row alone gives 1, so the result is false.
            if (pSeviye == 1)
            {
                lSql = lSql + " AND ANAHESAP = " + lHesap.AnaHesapKodu.SqlKolonEkle();
            }
            if (pSeviye == 2)
            {
                lSql = lSql + " AND ANAHESAP = " + lHesap.AnaHesapKodu.SqlKolonEkle();
                lSql = lSql + " AND DETAY1 = " + lHesap.DetayKodu1.SqlKolonEkle();
            }
            if (pSeviye == 3)
            {
                lSql = lSql + " AND ANAHESAP = " + lHesap.AnaHesapKodu.SqlKolonEkle();
                lSql = lSql + " AND DETAY1 = " + lHesap.DetayKodu1.SqlKolonEkle();
                lSql = lSql + " AND DETAY2 = " + lHesap.DetayKodu2.SqlKolonEkle();
            }
            if (pSeviye == 4)
            {
                lSql = lSql + " AND ANAHESAP = " + lHesap.AnaHesapKodu.SqlKolonEkle();
                lSql = lSql + " AND DETAY1 = " + lHesap.DetayKodu1.SqlKolonEkle();
                lSql = lSql + " AND DETAY2 = " + lHesap.DetayKodu2.SqlKolonEkle();
                lSql = lSql + " AND DETAY3 = " + lHesap.DetayKodu3.SqlKolonEkle();
            }
            // At level 5 every part is fixed, so only rows with this same code are counted. A
            // pSeviye outside 1–5 adds no part filter and counts every row of the firm and year.
            if (pSeviye == 5)
            {
                lSql = lSql + " AND ANAHESAP = " + lHesap.AnaHesapKodu.SqlKolonEkle();
                lSql = lSql + " AND DETAY1 = " + lHesap.DetayKodu1.SqlKolonEkle();
                lSql = lSql + " AND DETAY2 = " + lHesap.DetayKodu2.SqlKolonEkle();
                lSql = lSql + " AND DETAY3 = " + lHesap.DetayKodu3.SqlKolonEkle();
                lSql = lSql + " AND DETAY4 = " + lHesap.DetayKodu4.SqlKolonEkle();
            }
            long lKayitVar = Lina.Common.ObjeDonustur.LinaLong(VtIslem.ExecuteScalar(lSql, kurumKod));
            bool lOlay = false;
            if (lKayitVar > 1)
            {
                lOlay = true;
            }
            return lOlay;
        }

        /// <summary>
        /// Lists detail accounts (ISLEMKODU 1) of a firm and year with their summed debit and
        /// credit, one row per account, ordered by HESAPFORMAT. pMuhasebeBeyanSekli picks the
        /// source: V_FISDETAY BORC/ALACAK for 1, or V_ISLETMEEVRAKDETAY ALIS/SATIS, renamed to BORC
        /// and ALACAK, for 2. Any other value returns null.
        /// </summary>
        public DataTable DinakimMuavinListe(long pFirmaId, int pIslemYili, int pMuhasebeBeyanSekli, string kurumKod)
        {
            DataTable datTablo = null;
            if (pMuhasebeBeyanSekli == 1)
            {
                // The LEFT JOIN keeps accounts that have no lines; their BORC and ALACAK sums come
                // back NULL.
                datTablo = VtIslem.ExecuteReader("SELECT H.ID, H.HESAPFORMAT, H.ADI, SUM(F.BORC) AS BORC, SUM(F.ALACAK) AS ALACAK\r\n" +
                          "                          FROM V_HESAPPLANI H LEFT JOIN V_FISDETAY F ON H.ID=F.HESAPKODUID\r\n" +
                          "                          WHERE H.FIRMAID=" + pFirmaId.SqlKolonEkle() + " AND\r\n" +
                          "                                H.ISLEMYILI=" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                          "                                H.ISLEMKODU=1\r\n" +
                          "                          GROUP BY H.ID, H.HESAPFORMAT, H.ADI\r\n" +
                          "                          ORDER BY H.HESAPFORMAT", kurumKod);
                datTablo.TableName = "HESAPPLANI";
            }
            else if (pMuhasebeBeyanSekli == 2)
            {
                // This branch also leaves out rows with ANAHESAP 191 or 391, which the value-1
                // branch keeps.
                datTablo = VtIslem.ExecuteReader("SELECT H.ID, H.HESAPFORMAT, H.ADI, SUM(F.ALIS) AS BORC, SUM(F.SATIS) AS ALACAK\r\n" +
                          "                          FROM V_HESAPPLANI H LEFT JOIN V_ISLETMEEVRAKDETAY F ON H.ID=F.HESAPKODUID\r\n" +
                          "                          WHERE H.FIRMAID=" + pFirmaId.SqlKolonEkle() + " AND\r\n" +
                          "                                H.ISLEMYILI=" + pIslemYili.SqlKolonEkle() + " AND\r\n" +
                          "                                H.ISLEMKODU=1 AND H.ANAHESAP NOT IN(191,391)\r\n" +
                          "                          GROUP BY H.ID, H.HESAPFORMAT, H.ADI\r\n" +
                          "                          ORDER BY H.HESAPFORMAT", kurumKod);
                datTablo.TableName = "HESAPPLANI";
            }
            return datTablo;
        }

        /// <summary>
        /// Deletes each listed row that no document line references, by its ID. It checks
        /// MUH_FIS_DETAY when pMuhasebeBeyanSekli is 1 and MUH_ISLETME_EVRAKGIRISI for any other
        /// value. Rows are handled one at a time with no enclosing transaction, so unused rows are
        /// deleted even when others are kept. The result is true only when no listed row was
        /// referenced, which includes an empty list.
        /// </summary>
        public bool CokluHesapPlaniSilme(List<HesapPlaniTanitimiCL> pPlan, int pMuhasebeBeyanSekli, string kurumKod)
        {
            bool lOlay = true;
            foreach (HesapPlaniTanitimiCL plan in pPlan)
            {
                int lKullanildimi = 0;
                if (pMuhasebeBeyanSekli == 1)
                {
                    lKullanildimi = Lina.Common.ObjeDonustur.LinaInt(VtIslem.ExecuteScalar("SELECT COUNT(HESAPKODUID) FROM MUH_FIS_DETAY WHERE HESAPKODUID=" + plan.Id.SqlKolonEkle(), kurumKod));
                }
                else
                {
                    lKullanildimi = Lina.Common.ObjeDonustur.LinaInt(VtIslem.ExecuteScalar("SELECT COUNT(HESAPKODUID) FROM MUH_ISLETME_EVRAKGIRISI WHERE HESAPKODUID=" + plan.Id.SqlKolonEkle(), kurumKod));
                }
                if (lKullanildimi == 0)
                {
                    VtIslem.ExecuteNonQuery("DELETE FROM MUH_TANITIM_PLAN WHERE ID =" + plan.Id.SqlKolonEkle(), kurumKod);
                }
                else
                {
                    // One referenced row is enough to make the result false, but the loop still
                    // goes on to the remaining rows.
                    lOlay = false;
                }
            }
            return lOlay;
        }

        /// <summary>
        /// Returns the plan rows of the source firm and year whose HESAPKODU does not occur in the
        /// current firm and year, ordered by code. Two columns are added for the caller: SEC, set
        /// to 0 on each row, and ISLEMADI, the same Kebir/Grup/Muavin label that the SQL lists
        /// compute.
        /// </summary>
        public DataTable FirmadanFarkliHesapKodlariniGetir(long pAktarilacakFirmaId, int pAktarilacakIslemYili, long pMevcutFirmaId, int pMevcutIslemYili, string kurumKod)
        {
            DataTable datTablo = null;
            datTablo = VtIslem.ExecuteReader("SELECT A.*\r\n" +
                            "                            FROM V_HESAPPLANI A\r\n" +
                            "                            WHERE A.FIRMAID=" + pAktarilacakFirmaId.SqlKolonEkle() + " AND\r\n" +
                            "                                  A.ISLEMYILI=" + pAktarilacakIslemYili.SqlKolonEkle() + " AND\r\n" +
                            "                            NOT EXISTS (SELECT * FROM V_HESAPPLANI M WHERE FIRMAID=" + pMevcutFirmaId.SqlKolonEkle() + " AND ISLEMYILI= " + pMevcutIslemYili.SqlKolonEkle() + " AND A.HESAPKODU =M.HESAPKODU)\r\n" +
                            "                            ORDER BY HESAPKODU", kurumKod);
            datTablo.TableName = "FARKLIHESAPKODLARI";
            datTablo.Columns.Add("SEC", typeof(int));
            datTablo.Columns.Add("ISLEMADI", typeof(string));
            foreach (DataRow lRow in datTablo.Rows)
            {
                lRow["SEC"] = 0;
                lRow["ISLEMADI"] = "";
                // The label is computed here because the rows come from A.* without a CASE column.
                // A row that matches none of the conditions keeps an empty label.
                if (Lina.Common.ObjeDonustur.LinaInt(lRow["ISLEMKODU"]) == 0 & Lina.Common.ObjeDonustur.LinaInt(lRow["SEVIYEKODU"]) == 1)
                {
                    lRow["ISLEMADI"] = "Kebir";
                }
                else if (Lina.Common.ObjeDonustur.LinaInt(lRow["ISLEMKODU"]) == 0 & Lina.Common.ObjeDonustur.LinaInt(lRow["SEVIYEKODU"]) > 1)
                {
                    lRow["ISLEMADI"] = "Grup";
                }
                else if (Lina.Common.ObjeDonustur.LinaInt(lRow["ISLEMKODU"]) == 1)
                {
                    lRow["ISLEMADI"] = "Muavin";
                }
            }

            return datTablo;
        }

        /// <summary>
        /// Copies records into the plan. Each record is written through KayitYaz only when KayitOku
        /// finds no row with that record's own FirmaId, IslemYili and HesapKodu, so each record
        /// must already carry the target firm and year. Returns true when at least one record was
        /// written.
        /// </summary>
        public bool FirmadanFarkliHesapKodlariKayit(List<HesapPlaniTanitimiCL> pPlan, long pKullanici, DateTime? pKayitTarihi, string kurumKod)
        {
            bool lOlay = false;
            foreach (HesapPlaniTanitimiCL lRecord in pPlan)
            {
                // KayitOku also runs its totals and child queries, but only KayitVar is used here.
                if (new HesapPlaniTanitimiCI().KayitOku(lRecord.FirmaId, lRecord.IslemYili, lRecord.HesapKodu, lRecord.MuhasebeBeyanSekli, kurumKod).KayitVar == false)
                {
                    //Kayda aktar
                    new HesapPlaniTanitimiCI().KayitYaz(lRecord, pKullanici, pKayitTarihi, kurumKod);
                    lOlay = true;

                    //Birdaha kayıt olan kdvhezabına kdvhezabıid koyalım
                    if (lRecord.KdvHesapKoduID > 0)
                    {
                        // The KDV account's ID is looked up again by its code within the record's
                        // firm and year. If that KDV account has no row there yet, this lookup
                        // finds none.
                        long kdvhezabi = Lina.Common.ObjeDonustur.LinaLong(VtIslem.ExecuteScalar("SELECT ID \r\n" +
                                 "                             FROM MUH_TANITIM_PLAN \r\n" +
                                 "                             WHERE HESAPKODU=" + lRecord.KdvHesapKodu.SqlKolonEkle() + " AND\r\n" +
                                 "                                   FIRMAID =" + lRecord.FirmaId.SqlKolonEkle() + " AND\r\n" +
                                 "                                   ISLEMYILI =" + lRecord.IslemYili.SqlKolonEkle(), kurumKod));

                        // The update covers every row in the firm and year with this KDVHESAPKODU,
                        // not just the record just written, so earlier copies that name the same
                        // KDV account are updated too.
                        VtIslem.ExecuteNonQuery("UPDATE MUH_TANITIM_PLAN SET \r\n" +
                              "                          KDVHESAPKODUID = " + kdvhezabi.SqlKolonEkle() + "\r\n" +
                              "                         WHERE KDVHESAPKODU = " + lRecord.KdvHesapKodu.SqlKolonEkle() + " AND\r\n" +
                              "                               FIRMAID =" + lRecord.FirmaId.SqlKolonEkle() + " AND\r\n" +
                              "                               ISLEMYILI =" + lRecord.IslemYili.SqlKolonEkle(), kurumKod);
                    }
                }
            }
            return lOlay;
        }

        /// <summary>
        /// Lists every plan row of a firm and year with the same Kebir/Grup/Muavin, B/A and
        /// ISLETMEHESAPTIPI labels as Liste, but without filters or ordering.
        /// </summary>
        public DataTable HesapPlaniListesi(long pFirmaId, int pIslemYili, string kurumKod)
        {
            DataTable datTablo = new DataTable();
            datTablo.TableName = "HESAPPLANI";
            datTablo = VtIslem.ExecuteReader("SELECT H.ID, H.HESAPFORMAT, H.ADI, H.ISLEMKODU,H.KDVHESAPKODUID, H.KDVORANI, H.KDVHESAPFORMAT, H.ANAHESAP,\r\n" +
                     "                     CASE WHEN H.ISLEMKODU=0 AND H.SEVIYEKODU=1  THEN 'Kebir'\r\n" +
                     "                     WHEN H.ISLEMKODU=0 AND H.SEVIYEKODU>1  THEN 'Grup'\r\n" +
                     "                     WHEN H.ISLEMKODU=1  THEN 'Muavin' END ISLEMADI,\r\n" +
                     "                     CASE WHEN H.BORCALACAK=1 THEN 'B' WHEN H.BORCALACAK=2 THEN 'A' WHEN H.BORCALACAK=0 THEN 'B/A' END BORCALACAKTEXT,\r\n" +
                     "                     CASE WHEN H.ISLETMEHESAPTIPI=1 THEN 'ALIŞ-Gider' WHEN H.ISLETMEHESAPTIPI=2 THEN 'SATIŞ-Gelir' END ISLETMEHESAPTIPIADI\r\n" +
                     "                     FROM V_HESAPPLANI H\r\n" +
                     "                     WHERE H.FIRMAID =" + pFirmaId.SqlKolonEkle() + " AND\r\n" +
                     "                           H.ISLEMYILI =" + pIslemYili.SqlKolonEkle(), kurumKod);
            // ExecuteReader returns a new table that replaces the one created above along with its
            // name, so the name is set again here.
            datTablo.TableName = "HESAPPLANI";
            return datTablo;
        }
    }
}
