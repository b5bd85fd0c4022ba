/*
 * Handles user login, user and rights reads and writes, favourites, pictures, themes and password
 * changes against Oracle through the static VtIslem helpers. The second argument of each VtIslem
 * call is either the fixed "YONETICI" (used for MUSTERI, MODUL, TAH_SOZLESMEHESAP, KULLANICI_LOG
 * and DILDESTEGI) or the request's KurumKod (used for SERVISKULLANICI and its rights, address,
 * favourite and parameter tables). KullaniciDogrula checks the KurumKod, loads one user row, runs
 * an ordered chain of lock, end-date, password, single-login, password-age and address checks,
 * then logs the login. KullaniciGetir combines OkuId, Yetki and KullaniciIzinAdresGetir, and
 * KullaniciYaz reads the stored row through OkuId before writing so the log can hold both the old
 * and the new values.
 */
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;
using ValleLio.WS.Vt;
using ValleLio.Lib.Vt;
using Oracle.DataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using ValleLio.Lib.CInterface;
using Lina.Common;

namespace ValleLio.WS.CIslem
{
    /// <summary>
    /// Only static members and no fields, so no state survives between calls and every method reads
    /// the database again.
    /// </summary>
    public class KullaniciIslemleriCI
    {
        /// <summary>
        /// Returns a new object, never the argument, whose HataTipi tells the caller which check
        /// stopped the login. The checks run in a fixed order and the first one that fails returns
        /// at once: 7 unknown KurumKod, -1 no user, 1 locked, 3 end date reached, 4 password must
        /// be changed, 2 wrong password, 5 single-login already used, 6 client address not allowed.
        /// Reordering them changes which code a user gets when several conditions hold at the same
        /// time. 0 means all checks passed and the login was logged.
        /// </summary>
        public static KullaniciBilgileriCL KullaniciDogrula(KullaniciBilgileriCL user)
        {
            // These locals carry values from the user row to the checks after the row loop. They
            // keep their defaults (false, 0, null) when no row is found, but that case returns
            // early anyway.
            bool adminSifreyiDegistir = false;
            bool sifreDegistiremez = false;
            int tekKullanici = 0;
            DateTime? kilitTarih = null;
            DateTime? btsTarih = null;
            DateTime? sonSifreGuncellemeTarih = null;
            DateTime? vtSysDate = null;
            // KullaniciId -1 is the "not found" marker. It stays -1 unless the user query returns
            // a row, and the check right after the row loop relies on that.
            KullaniciBilgileriCL OkunanDeger = new KullaniciBilgileriCL
            {
                KullaniciId = -1
            };

            /////////////////////////////KURUM KOD KONTROL
            if (ObjeDonustur.LinaInt(VtIslem.ExecuteScalar(string.Format("SELECT COUNT(*) S FROM MUSTERI WHERE LISANSKODU = {0}",
                                                                               SqlVtIslem.SqlKolonEkle(user.KurumKod))
                                                                               ,"YONETICI")) == 0)
            {
                // No MUSTERI row has this LISANSKODU. The method returns before any
                // customer-specific table is read.
                OkunanDeger.HataTipi = 7;
                return OkunanDeger;
            }
            /////////////////////////Firmalar cektiriliyor
            foreach (DataRow row in VtIslem.ExecuteReader("SELECT ID, PROGRAMIKAYDAKILITLE, OTOMATIKODEME, BAYIID, FIRMAADI, TOLEREAY FROM MUSTERI WHERE LISANSKODU=" + SqlVtIslem.SqlKolonEkle(user.KurumKod), "YONETICI").Rows)
            {
                // If several MUSTERI rows share the LISANSKODU, each one overwrites these fields,
                // so the values come from the last row read.
                OkunanDeger.KurumID = ObjeDonustur.LinaLong(row["ID"]);
                OkunanDeger.KurumKod = user.KurumKod;
                OkunanDeger.ProgramiKaydaKilitle = ObjeDonustur.LinaInt(row["PROGRAMIKAYDAKILITLE"]);
                OkunanDeger.OtomatikOdeme = ObjeDonustur.LinaInt(row["OTOMATIKODEME"]);
                OkunanDeger.BayiID = ObjeDonustur.LinaLong(row["BAYIID"]);
                OkunanDeger.MusteriAdi = ObjeDonustur.LinaString(row["FIRMAADI"]);
                OkunanDeger.TolereAy = ObjeDonustur.LinaInt(row["TOLEREAY"]);
            }
            //KULLANICI KONTROLLERI 
            DataTable dt = VtIslem.ExecuteReader(@"SELECT ID,KODU,ADI,GIRISTESIFREGUNCELLE,SIFREHERZAMANGECERLI,SIFREDEGISTIREMEZ,TEKGIRISLIKKULLANICI,
                            KILITLI,KILITTARIH,SIFRE,FNSIFRELE(NVL(:Pass,' ')) AS XSIFRE,BTSTARIH,SONSIFREGUNCELLEMETARIH,SYSDATE, 
                            FIRMALISTESITAMYETKI
                            FROM SERVISKULLANICI
                            WHERE nls_upper(KODU, 'NLS_SORT = XTURKISH') = nls_upper(:Code, 'NLS_SORT = XTURKISH') AND TIP = 1", new List<OracleParameter>
                            {
                                new OracleParameter("Pass",OracleDbType.Varchar2){Value=user.Password},
                                new OracleParameter("Code",OracleDbType.Varchar2){Value=user.KullaniciKod}
                            },user.KurumKod);
            // The query above matches KODU with nls_upper and XTURKISH sorting, so case
            // differences in Turkish letters do not matter. It computes XSIFRE in the database as
            // FNSIFRELE of the supplied password, using a single space when the password is null,
            // so that it can be compared with the stored SIFRE. It also reads SYSDATE, so every
            // date check below uses database time. If more than one row matches, the loop keeps
            // the last one.
            if (dt.Rows.Count >= 1)
            {
                foreach (DataRow row in dt.Rows)
                {
                    OkunanDeger.KullaniciId = ObjeDonustur.LinaLong(row["ID"]);
                    OkunanDeger.KullaniciKod = row["KODU"].ToString();
                    OkunanDeger.KullaniciAd = row["ADI"].ToString();
                    // Password now holds the stored SIFRE and XPassword the database-transformed
                    // input. All password checks below compare these two. A NULL SIFRE becomes an
                    // empty string through DBNull.ToString.
                    OkunanDeger.Password = row["SIFRE"].ToString();

                    OkunanDeger.Kilitli = ObjeDonustur.LinaInt(row["KILITLI"]) == 1;
                    OkunanDeger.XPassword = row["XSIFRE"].ToString();
                    adminSifreyiDegistir = ObjeDonustur.LinaInt(row["GIRISTESIFREGUNCELLE"]) == 1;
                    int sifreHerZamanGecerli = ObjeDonustur.LinaInt(row["SIFREHERZAMANGECERLI"]);
                    OkunanDeger.FirmaListesindeTamYetkili = ObjeDonustur.LinaInt(row["FIRMALISTESITAMYETKI"]);
                    sifreDegistiremez = ObjeDonustur.LinaInt(row["SIFREDEGISTIREMEZ"]) == 1;
                    tekKullanici = ObjeDonustur.LinaInt(row["TEKGIRISLIKKULLANICI"]);
                    kilitTarih = ObjeDonustur.LinaDbDate(row["KILITTARIH"]);
                    btsTarih = ObjeDonustur.LinaDbDate(row["BTSTARIH"]);
                    sonSifreGuncellemeTarih = ObjeDonustur.LinaDbDate(row["SONSIFREGUNCELLEMETARIH"]);
                    vtSysDate = ObjeDonustur.LinaDbDate(row["SYSDATE"]);

                    // 0 is only a starting value for a found user. Any failing check below
                    // overwrites it before returning.
                    OkunanDeger.HataTipi = 0;
                }
            }
            // No SERVISKULLANICI row with TIP 1 matched the code.
            if (OkunanDeger.KullaniciId == -1) { OkunanDeger.HataTipi = -1; return OkunanDeger; }

            // Returns 1 when the user is locked and the lock has no end time, or its end time is
            // still after the database SYSDATE. Example: KILITTARIH is tomorrow, so the lock still
            // holds and the method returns 1.
            if(OkunanDeger.Kilitli & (!kilitTarih.HasValue || (kilitTarih.HasValue && kilitTarih>vtSysDate)))
            {
                OkunanDeger.HataTipi = 1;
                return OkunanDeger;
            }
            else if(OkunanDeger.Kilitli & kilitTarih.HasValue && kilitTarih <= vtSysDate)
            {
                // The lock has expired, so the row is unlocked. The method then calls itself again
                // so that every check runs on the updated row, which now has KILITLI = 0 and so
                // does not come back to this branch.
                VtIslem.ExecuteNonQuery(string.Format(@"UPDATE SERVISKULLANICI SET KILITLI = 0, KILITTARIH = NULL, SONKAYITTARIHI = SYSDATE WHERE ID = {0} AND TIP = 1", OkunanDeger.KullaniciId), user.KurumKod);
                return KullaniciDogrula(user);
            }
            else if(btsTarih <= vtSysDate)
            {
                // Lifted comparison on nullable dates: it is false when BTSTARIH is NULL, so a
                // user without an end date passes. Example: BTSTARIH is yesterday, so the
                // comparison is true and the method returns 3.
                OkunanDeger.HataTipi = 3;
                return OkunanDeger;
            }
            else if(!sifreDegistiremez && (OkunanDeger.Password.Trim() == "" || (adminSifreyiDegistir && OkunanDeger.Password == OkunanDeger.XPassword)))
            {
                // Returns 4 only for users allowed to change their password, in two cases. The
                // first is an empty or blank stored password, which returns 4 whatever was typed,
                // since it is tested before the password match. The second is GIRISTESIFREGUNCELLE
                // = 1 with a correct password.
                OkunanDeger.HataTipi = 4;
                return OkunanDeger;
            }
            else if(OkunanDeger.Password != OkunanDeger.XPassword)
            {
                // Reached by a wrong password. It is also reached by a user with SIFREDEGISTIREMEZ
                // = 1, because the previous branch is skipped for them.
                OkunanDeger.HataTipi = 2;
                return OkunanDeger;
            }
            else if (tekKullanici > 1)
            {
                // TEKGIRISLIKKULLANICI 1 is changed to 2 after a successful login at the end of
                // this method. A later login then finds 2 here and gets 5.
                OkunanDeger.HataTipi = 5;
                return OkunanDeger;
            }
            else
            {
                /////////////////////////SIFRE DEGISIM GUNLERI KONTROL
                int periyodikSifreDegistirmeGun = ObjeDonustur.LinaInt(VtIslem.ExecuteScalar("SELECT NVL(PERYODIKSIFREDEGISTIRMEGUN,0) GUN FROM SERVISPARAMETRE",user.KurumKod));
                // 0 or a NULL parameter turns the password-age check off. Example: 90 days with
                // the last update 100 days before SYSDATE gives 100 >= 90, so the method returns
                // 4. Only 30 days gives 30 < 90, so it goes on.
                if(periyodikSifreDegistirmeGun > 0)
                {
                    // When a password-age limit is set, a user whose password-update date was
                    // never recorded also has to change the password.
                    if (!sonSifreGuncellemeTarih.HasValue)
                    {
                        OkunanDeger.HataTipi = 4;
                        return OkunanDeger;
                    }
                    if ((vtSysDate.Value - sonSifreGuncellemeTarih.Value).TotalDays >= periyodikSifreDegistirmeGun)
                    {
                        OkunanDeger.HataTipi = 4;
                        return OkunanDeger;
                    }
                }
                

                // ExecuteScalar reads the first column of the first row, so only one ID is taken
                // even if several rows have CALISILACAKFIRMA = 1.
                string sql = @"SELECT ID FROM MUH_TANITIM_FIRMA WHERE CALISILACAKFIRMA=1";
                OkunanDeger.CalisilanFirmaId = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar
                                         (sql,user.KurumKod));

                // This date comes from the application clock through DateTime.Now, unlike the
                // database SYSDATE used in the checks above.
                DateTime? systemDate = ObjeDonustur.LinaDate(DateTime.Now);
                sql = @"SELECT MAX(S.VADETARIHI) AS MAXIMUMVADETARIHI, MIN(S.VADETARIHI) AS MINIMUMVADETARIHI
                         FROM TAH_SOZLESMEHESAP S LEFT JOIN MUSTERI M ON S.MUSTERIID=M.ID
                         WHERE M.LISANSKODU=" + SqlVtIslem.SqlKolonEkle(user.KurumKod) + @" AND
                               S.TOPLAM>0 AND
                               S.TAHSILATTURU=0 AND S.VADETARIHI<" + SqlVtIslem.SqlKolonEkle(systemDate);
                // The query takes MAX and MIN of VADETARIHI over rows with TOPLAM > 0,
                // TAHSILATTURU 0 and a due date before today, for MUSTERI rows of this LISANSKODU.
                // An aggregate without GROUP BY gives exactly one row, with NULLs when nothing
                // matches, so this loop runs once.
                foreach (DataRow row in VtIslem.ExecuteReader(sql, "YONETICI").Rows)
                {
                    OkunanDeger.ProgramSonKullanmaTarihi = ObjeDonustur.LinaDate(row["MAXIMUMVADETARIHI"]);
                    OkunanDeger.MinimumVadeTarihi = ObjeDonustur.LinaDate(row["MINIMUMVADETARIHI"]);
                }

                // Runs only when the MUSTERI loop read a positive ID. A MODUL row with MODULID 140
                // for the customer sets MihsapEntegrasyonuVar; otherwise the property keeps its
                // default.
                if (OkunanDeger.KurumID > 0)
                {
                    sql = @"SELECT ID 
                     FROM MODUL
                     WHERE MUSTERIID=" + OkunanDeger.KurumID.ToString() + " AND MODULID=140";
                    if (ObjeDonustur.LinaLong(VtIslem.ExecuteScalar(sql, "YONETICI")) > 0)
                        OkunanDeger.MihsapEntegrasyonuVar = true;
                }
                //MAC ADRESI IZIN GECMIS KONTROLU 
                sql = @"SELECT COUNT(*) FROM SERVISKULLANICIIZINADRES 
                            WHERE IZIN = 0 
                                  AND KULLANICIID = " + SqlVtIslem.SqlKolonEkle(OkunanDeger.KullaniciId) + @"
                                  AND TURID IN (1,-1,2)
                                  AND LENGTH(ADRES) > 0 ";
                // Counts the user's rows with IZIN 0, TURID 1, -1 or 2 and a non-empty ADRES. If
                // there are none, the user has no address rule: the login is logged and the client
                // details are copied into the result.
                if(ObjeDonustur.LinaInt(VtIslem.ExecuteScalar(sql, user.KurumKod)) <= 0)
                {
                    // Writes a KULLANICI_LOG row with TUR 1, using the client's own date, time,
                    // computer name, IP, MAC and CPU values as sent in the request.
                    sql = @"INSERT INTO KULLANICI_LOG
                     (TARIH, LISANSKODU, SAAT, 
                      KULLANICIID, KULLANICIKODU, KULLANICIADI, BILGISAYARADI, ICIP, DISIP, TUR,
                      MACADRESI, CPUID)
                     VALUES
                     (" + SqlVtIslem.SqlKolonEkle(user.Tarih) + "," + SqlVtIslem.SqlKolonEkle(user.KurumKod) + "," + SqlVtIslem.SqlKolonEkle(user.Saat) + @",
                      " + SqlVtIslem.SqlKolonEkle(OkunanDeger.KullaniciId) + "," + SqlVtIslem.SqlKolonEkle(user.KullaniciKod) + "," + SqlVtIslem.SqlKolonEkle(OkunanDeger.KullaniciAd) + @",
                      " + SqlVtIslem.SqlKolonEkle(user.BilgisayarAdi) + "," + SqlVtIslem.SqlKolonEkle(user.IcIpAdresi) + "," + SqlVtIslem.SqlKolonEkle(user.DisIpAdresi) + @",1,
                      " + SqlVtIslem.SqlKolonEkle(user.MacAdresi) + "," + SqlVtIslem.SqlKolonEkle(user.CpuID) + ")";
                    VtIslem.ExecuteNonQuery(sql, "YONETICI");
                    // The client details are returned only on successful logins, so callers see
                    // them only together with HataTipi 0.
                    OkunanDeger.BilgisayarAdi = user.BilgisayarAdi;
                    OkunanDeger.Tarih = user.Tarih;
                    OkunanDeger.IcIpAdresi = user.IcIpAdresi;
                    OkunanDeger.DisIpAdresi = user.DisIpAdresi;
                    OkunanDeger.Saat = user.Saat;
                    OkunanDeger.MacAdresi = user.MacAdresi;
                    OkunanDeger.CpuID = user.CpuID;
                }
                else if(ObjeDonustur.LinaInt(VtIslem.ExecuteScalar(string.Format(@"SELECT COUNT(*) FROM SERVISKULLANICIIZINADRES WHERE IZIN = 0 AND KULLANICIID = {0} AND TURID IN (1,-1,2) AND UPPER(REPLACE(ADRES, '-', '')) IN {1}",
                SqlVtIslem.SqlKolonEkle(OkunanDeger.KullaniciId),MacAdresiIcinWhere(user.IzinAdresList))
                , user.KurumKod)) <= 0)
                {
                    // The user has address rows, but none of them matches an address sent by the
                    // client. The stored ADRES is upper-cased and stripped of '-', while the
                    // client values are only upper-cased by MacAdresiIcinWhere, so a sent value
                    // matches only when it has no '-'. No log row is written on this path.
                    OkunanDeger.HataTipi = 6;
                    return OkunanDeger;
                }
                else
                {
                    // Same log insert and copying of client details as in the branch with no
                    // address rules.
                    sql = @"INSERT INTO KULLANICI_LOG
                     (TARIH, LISANSKODU, SAAT, 
                      KULLANICIID, KULLANICIKODU, KULLANICIADI, BILGISAYARADI, ICIP, DISIP, TUR,
                      MACADRESI, CPUID)
                     VALUES
                     (" + SqlVtIslem.SqlKolonEkle(user.Tarih) + "," + SqlVtIslem.SqlKolonEkle(user.KurumKod) + "," + SqlVtIslem.SqlKolonEkle(user.Saat) + @",
                      " + SqlVtIslem.SqlKolonEkle(OkunanDeger.KullaniciId) + "," + SqlVtIslem.SqlKolonEkle(user.KullaniciKod) + "," + SqlVtIslem.SqlKolonEkle(OkunanDeger.KullaniciAd) + @",
                      " + SqlVtIslem.SqlKolonEkle(user.BilgisayarAdi) + "," + SqlVtIslem.SqlKolonEkle(user.IcIpAdresi) + "," + SqlVtIslem.SqlKolonEkle(user.DisIpAdresi) + @",1,
                      " + SqlVtIslem.SqlKolonEkle(user.MacAdresi) + "," + SqlVtIslem.SqlKolonEkle(user.CpuID) + ")";
                    VtIslem.ExecuteNonQuery(sql, "YONETICI");
                    OkunanDeger.BilgisayarAdi = user.BilgisayarAdi;
                    OkunanDeger.Tarih = user.Tarih;
                    OkunanDeger.IcIpAdresi = user.IcIpAdresi;
                    OkunanDeger.DisIpAdresi = user.DisIpAdresi;
                    OkunanDeger.Saat = user.Saat;
                    OkunanDeger.MacAdresi = user.MacAdresi;
                    OkunanDeger.CpuID = user.CpuID;
                }
                // Single-login users go from 1 to 2 here, which makes the single-login check
                // return 5 on their next attempt. KILITTARIH is cleared as well.
                if (tekKullanici == 1)
                {
                    VtIslem.ExecuteNonQuery(string.Format(@"UPDATE SERVISKULLANICI SET TEKGIRISLIKKULLANICI = 2, KILITTARIH = NULL, SONKAYITTARIHI = SYSDATE WHERE ID = {0} AND TIP = 1", OkunanDeger.KullaniciId), user.KurumKod);
                }
                // HataTipi is still 0 here, so the caller sees a successful login.
                return OkunanDeger;
            }

        }
        /// <summary>
        /// Builds the parenthesised list after IN by joining the upper-cased Adres of each item,
        /// passed through SqlVtIslem.SqlKolonEkle, with " , ". An empty list still gives one
        /// element, so the SQL never has empty parentheses. The list itself must not be null,
        /// because foreach on null throws.
        /// </summary>
        private static string MacAdresiIcinWhere(List<ServisKullaniciIzinAdresCL> list)
        {
            string where = " ( ";
            int i = 0;
            foreach (ServisKullaniciIzinAdresCL item in list)
            {
                if (i != 0) where += " , ";
                where += SqlVtIslem.SqlKolonEkle(item.Adres.ToUpper());
                i++;
            }
            if (i == 0) where += "''";

            where += " )";
            return where;
        }
        /// <summary>
        /// First collects the customer's MODULID values from YONETICI as a comma list. It then
        /// builds one query chosen by gtype.Versiyon and runs that query against the customer's
        /// KurumKod. In every case the result is returned as a table named V_SERVISLINANESNE.
        /// </summary>
        public static DataTable KullaniciModulleri(KullaniciModulType gtype)
        {
            string sql = "";
            string modulIds = "";
            int i = 0;
            /////////////////////////////////////    
            sql = @"SELECT MOD.MODULID 
                    FROM MUSTERI MUS LEFT JOIN MODUL MOD ON MUS.ID=MOD.MUSTERIID
                    WHERE MUS.LISANSKODU=" + SqlVtIslem.SqlKolonEkle(gtype.Istek.KurumKod) + @"
                    ORDER BY MOD.MODULID";
            foreach (DataRow row in VtIslem.ExecuteReader(sql, "YONETICI").Rows)
            {
                // The rows arrive ordered by MODULID, so the list is ascending. Example: rows 3,
                // 7, 12 give "3,7,12".
                if (i == 0) modulIds = ObjeDonustur.LinaString(row["MODULID"]);
                else modulIds += "," + ObjeDonustur.LinaString(row["MODULID"]);
                i++;
            }
            // "NULL" keeps "IN(" + modulIds + ")" valid SQL when the customer has no modules.
            if (modulIds == "") modulIds = "NULL";
            /////////////////////////////////////
            switch (gtype.Versiyon)
            {
                // Top-level objects (PARENTID 0) of licensed modules, except MODULID 888, 900 and
                // 998, for which FN_SERVISKULLANICIYETKI returns 1 for this user with type 1. They
                // are ordered by SIRANO.
                case 1:
                    sql = string.Format(@"SELECT ID,AD,ACIKLAMA,TURID,TURDETAYKOD,MODULAD,CHILDS 
                                           FROM V_SERVISLINANESNE
                                            WHERE ID IN( SELECT L.MODULID 
                                                         FROM YONETICI.MODUL L LEFT JOIN YONETICI.MUSTERI M ON L.MUSTERIID = M.ID
                                                         WHERE M.LISANSKODU = {1} AND 
                                                               L.MODULID NOT IN(888,900,998) AND
                                                               L.MODULID IN(" + modulIds + @")) AND 
                                                               PARENTID = 0 AND                                                               
                                                               FN_SERVISKULLANICIYETKI({0},1 ,ID) = 1
                                             ORDER BY SIRANO ", SqlVtIslem.SqlKolonEkle(gtype.Istek.KullaniciId), SqlVtIslem.SqlKolonEkle(gtype.Istek.KurumKod));
                    break;
                // Children of the object whose ID is in ParametrikAlan, filtered by the user's
                // rights with each row's own TURID. ParametrikAlan must hold a boxed long, because
                // unboxing a boxed int to long throws InvalidCastException.
                case 2:
                    sql = string.Format(@"SELECT ID,AD,ACIKLAMA,TURID,TURDETAYKOD,MODULAD,CHILDS,SIRANO,PARENTID FROM V_SERVISLINANESNE
                                            WHERE PARENTID = {1} AND FN_SERVISKULLANICIYETKI({0},TURID ,ID) = 1
                                            ORDER BY SIRANO  ", SqlVtIslem.SqlKolonEkle(gtype.Istek.KullaniciId), SqlVtIslem.SqlKolonEkle((long)gtype.ParametrikAlan));

                    break;
                // Free-text search using ParametrikAlan, which must be a string. It combines three
                // sources: type-3 objects with an odd TURDETAYKOD whose ACIKLAMA contains the
                // text, active users whose name contains it, and groups whose name contains it.
                // Each source is gated by FN_SERVISKULLANICIYETKI. The matching is
                // case-insensitive for Turkish letters.
                case 3:
                    sql = string.Format(@"WITH ARAMASONUC (ID,AD,ACIKLAMA,TURID,TURDETAYKOD,MODULAD,CHILDS) AS
                                        ( 
                                        SELECT N.ID,N.AD,N.ACIKLAMA,N.TURID,N.TURDETAYKOD,V.MODULAD,0 CHILDS 
                                        FROM SERVISLINANESNE N
                                        LEFT JOIN V_SERVISLINANESNE V ON N.ID = V.ID
                                        WHERE N.TURID = 3 AND MOD(N.TURDETAYKOD , 2 ) = 1 
                                        AND NLS_UPPER(N.ACIKLAMA, 'NLS_SORT = XTURKISH')  LIKE '%' || NLS_UPPER({1}, 'NLS_SORT = XTURKISH') ||'%'
                                        AND FN_SERVISKULLANICIYETKI({0},3 ,N.ID) = 1 
                                        AND MODULID IN(" + modulIds + @")

                                        UNION ALL

                                        SELECT ID,'FrmKullaniciTanitim',ADI ||' ( ' || KODU || ' )' ADI,7,NULL,'DorlezaServis' ,0 CHILDS
                                        FROM SERVISKULLANICI
                                        WHERE NVL(PASIF,0) = 0  AND TIP = 1
                                        AND NLS_UPPER(ADI, 'NLS_SORT = XTURKISH')  LIKE '%' || NLS_UPPER({1}, 'NLS_SORT = XTURKISH') ||'%'
                                        AND FN_SERVISKULLANICIYETKI({0},2 ,9991313452453) = 1

                                        UNION ALL

                                        SELECT ID,'FrmRolTanitim',AD ,6,NULL,'DorlezaServis' ,0 CHILDS
                                        FROM SERVISGRUPAD
                                        WHERE NLS_UPPER(AD, 'NLS_SORT = XTURKISH')  LIKE '%' || NLS_UPPER({1}, 'NLS_SORT = XTURKISH') ||'%'
                                        AND FN_SERVISKULLANICIYETKI({0},2 ,9991314953793) = 1
                                        )
                                        SELECT * FROM ARAMASONUC
                                        ORDER BY ACIKLAMA", SqlVtIslem.SqlKolonEkle(gtype.Istek.KullaniciId), SqlVtIslem.SqlKolonEkle((string)gtype.ParametrikAlan));
                    break;
                // YETKI starts from the user's direct rights, with GRUPID -1. It then adds the
                // rights of every group that a TURID 6 row with YETKI 1 points to, and repeats
                // this for groups found inside groups. The rights are joined to objects of
                // licensed modules, and the group rows themselves are dropped. Because YETKI and
                // YETKI1 are in GROUP BY, MAX equals MIN in each group, so HAVING keeps rows whose
                // YETKI or YETKI1 squared is 1. Example: YETKI 1 and YETKI1 0 is kept; 0 and 0 is
                // dropped.
                case 4:
                    sql = string.Format(@"WITH YETKI (ID,GRUPID,TURID,YETKIID,YETKI,YETKI1 ) 
                                            AS 
                                            (    
                                            SELECT ID, -1, TURID, YETKIID, YETKI, YETKI1
                                            FROM SERVISKULLANICIYETKILERI  
                                            WHERE KULLANICIID = {0}
                                            UNION ALL  
                                            SELECT G.ID, G.GRUPID, G.TURID, G.YETKIID, G.YETKI, G.YETKI1
                                            FROM YETKI Y, SERVISGRUPYETKILERI G   
                                            WHERE Y.YETKIID = G.GRUPID AND Y.TURID = 6  AND Y.YETKI = 1
                                            ),  
                                            xXx AS
                                            (
                                            SELECT DISTINCT V.ID,V.PARENTID,V.AD,V.ACIKLAMA,V.TURID, NVL(V.TURDETAYKOD,0) TURDETAYKOD,V.MODULAD,V.CHILDS,NVL(T.YETKI,0) YETKI,NVL(T.YETKI1,0) YETKI1,V.SIRANO 
                                            FROM YETKI T
                                            LEFT JOIN V_SERVISLINANESNE V ON T.TURID = V.TURID AND T.YETKIID = V.ID
                                            WHERE T.TURID <> 6 AND V.AD IS NOT NULL   
                                            AND V.MODULID IN(" + modulIds + @")                                     
                                            ORDER BY V.SIRANO
                                            )

                                            Select X.ID,X.PARENTID,X.AD,X.ACIKLAMA,X.TURID,X.TURDETAYKOD,X.MODULAD,X.CHILDS,X.YETKI,X.YETKI1,X.SIRANO
                                            From xXx X
                                            GROUP BY X.ID,X.PARENTID,X.AD,X.ACIKLAMA,X.TURID,X.TURDETAYKOD,X.MODULAD,X.CHILDS,X.YETKI,X.YETKI1,X.SIRANO
                                            HAVING ( ((MAX(X.YETKI) * MIN(X.YETKI)) = 1 ) OR ((MAX(X.YETKI1) * MIN(X.YETKI1)) = 1  ))", SqlVtIslem.SqlKolonEkle(gtype.Istek.KullaniciId));


                    break;
                // Lists every type 1, 2 or 3 object with one of the listed TURDETAYKOD values from
                // the customer's modules, except MODULID 888. It has no user filter, so the result
                // is the same for every user of the customer.
                case 5:
                    sql = string.Format(@"SELECT DISTINCT V.ID,V.PARENTID,V.AD,V.ACIKLAMA,V.TURID,NVL(V.TURDETAYKOD,0) TURDETAYKOD,V.MODULAD,V.CHILDS,V.SIRANO 
                            FROM V_SERVISLINANESNE V
                            WHERE
                            V.MODULID IN( SELECT L.MODULID FROM YONETICI.MODUL L
                                             LEFT JOIN YONETICI.MUSTERI M ON L.MUSTERIID = M.ID
                                             WHERE M.LISANSKODU = {0} AND L.MODULID NOT IN(888) )
                            AND V.TURID IN (1,2,3) AND NVL(V.TURDETAYKOD,0) IN (0,3,5,9,17,33,65,129)
                            ORDER BY V.SIRANO ", SqlVtIslem.SqlKolonEkle(gtype.Istek.KurumKod));
                    break;
                default:
                    break;
            }
            // The reader's table replaces the new one, so the name is set again afterwards.
            DataTable dt=new DataTable("V_SERVISLINANESNE");
            dt = VtIslem.ExecuteReader(sql, gtype.Istek.KurumKod);
            dt.TableName = "V_SERVISLINANESNE";
            return dt;
        }
        /// <summary>
        /// Every TIP 1 user, with ADI returned as "ADI ( KODU )". Example: ADI "Ali" and KODU "A1"
        /// give "Ali ( A1 )".
        /// </summary>
        public static List<KullaniciCL> KullaniciList(string kurumKod)
        {
            DataTable dt = VtIslem.ExecuteReader("SELECT ID,KODU,ADI ||' ( ' || KODU || ' )' ADI, KILITLI FROM SERVISKULLANICI WHERE TIP = 1 ORDER BY ADI", kurumKod);
            List<KullaniciCL> kullaniciCL = new List<KullaniciCL>();
            foreach (DataRow row in dt.Rows)
            {
                KullaniciCL kulan = new KullaniciCL
                {
                    ID = ObjeDonustur.LinaDbLong(row["ID"]),
                    KODU = ObjeDonustur.LinaDbString(row["KODU"]),
                    ADI = ObjeDonustur.LinaDbString(row["ADI"]),
                    KILITLI = ObjeDonustur.LinaDbShort(row["KILITLI"]),
                };
                kullaniciCL.Add(kulan);
            }
            return kullaniciCL;
        }

        /// <summary>
        /// Reads the user's direct rights only; group contents are not expanded here. For TURID 1
        /// to 5, PSIRANO comes from FN_YETKISIRANO, SIRANO from the object row, and FULLAD from
        /// FN_SERVISLINANESNEFULLAD. For TURID 6 the sort keys are 0 and FULLAD is the group name
        /// in brackets. Any other TURID gives NULLs. NULL YETKI and YETKI1 stay null instead of
        /// being converted.
        /// </summary>
        private static List<KullaniciYetki> Yetki(long kullaniciId, string kurumKod)
        {
            List<KullaniciYetki> addKullaniciYetki = new List<KullaniciYetki>();
            DataTable dt = VtIslem.ExecuteReader(string.Format(@"SELECT Y.ID,Y.KULLANICIID,Y.TURID,Y.YETKIID,Y.YETKI,Y.YETKI1,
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
                                            FROM SERVISKULLANICIYETKILERI Y
                                            LEFT JOIN SERVISLINANESNE N ON Y.TURID IN (1,2,3,4,5) AND  Y.YETKIID = N.ID
                                            WHERE Y.KULLANICIID = {0}
                                            ORDER BY PSIRANO,SIRANO,ID", kullaniciId)
                                            , kurumKod);
            foreach (DataRow row in dt.Rows)
            {
                KullaniciYetki k = new KullaniciYetki();
                k.ID = ObjeDonustur.LinaDbLong(row["ID"]);
                k.KULLANICIID = ObjeDonustur.LinaDbInt(row["KULLANICIID"]);
                k.TURID = ObjeDonustur.LinaDbInt(row["TURID"]);
                k.YETKIID = ObjeDonustur.LinaDbLong(row["YETKIID"]);
                k.YETKI = row["YETKI"] == DBNull.Value ? (short?)null : ObjeDonustur.LinaDbShort(row["YETKI"]);
                k.YETKI1 = row["YETKI1"] == DBNull.Value ? (short?)null : ObjeDonustur.LinaDbShort(row["YETKI1"]);
                k.FULLAD = row["FULLAD"].ToString();
                addKullaniciYetki.Add(k);
            }

            return addKullaniciYetki;

        }
        /// <summary>
        /// Runs three separate queries for the same user ID. IzinAdreses is null, not an empty
        /// list, when the user has no address rows.
        /// </summary>
        internal static KullaniciYetkilerim KullaniciGetir(KullaniciCL user, string kurumKod)
        {
            KullaniciYetkilerim getYetki = new KullaniciYetkilerim
            {
                Kullanici = KullaniciIslemleriCI.OkuId(user.ID, kurumKod),
                KullaniciYetki = KullaniciIslemleriCI.Yetki(user.ID, kurumKod),
                IzinAdreses = KullaniciIslemleriCI.KullaniciIzinAdresGetir(user.ID, kurumKod)
            };
            return getYetki;
        }

        internal static List<ServisKullaniciIzinAdresCL> KullaniciIzinAdresGetir(long kullaniciId, string kurumKod)
        {
            DataTable dt = VtIslem.ExecuteReader(string.Format(@"SELECT ID,TURID,IZIN,ADRES 
                                            FROM SERVISKULLANICIIZINADRES
                                            WHERE KULLANICIID = {0}
                                            ORDER BY ID", SqlVtIslem.SqlKolonEkle(kullaniciId))
                                            , kurumKod);
            // Returns null instead of an empty list when there are no rows, so callers must check
            // for null before looping.
            if (dt.Rows.Count == 0) return null;
            List<ServisKullaniciIzinAdresCL> add = new List<ServisKullaniciIzinAdresCL>();
            foreach (DataRow row in dt.Rows)
            {

                // Izin is true only when the column reads exactly "1"; NULL and any other value
                // give false.
                add.Add(new ServisKullaniciIzinAdresCL
                {
                    Id = ObjeDonustur.LinaDbLong(row["ID"]),
                    KullaniciId = kullaniciId,
                    TurId = ObjeDonustur.LinaDbShort(row["TURID"]),
                    Izin = row["IZIN"].ToString() == "1" ? true : false,
                    Adres = row["ADRES"].ToString()
                });

            }
            return add;
        }

        /// <summary>
        /// The recursive query starts from each favourite with ID 0 and PARENTID set to the form,
        /// then climbs the SERVISLINANESNE parents, carrying the form fields along and replacing
        /// MDLAD with the AD of each step. The final filter PARENTID = 0 keeps the top ancestor.
        /// Example: form 50 whose parent is 10, and 10 whose parent is 0, gives MDLAD equal to the
        /// AD of object 10. A form with parent 0 gets its own AD.
        /// </summary>
        internal static List<FavouritesCL> Favouriteses(ServisIstek istek)
        {
            DataTable dt = VtIslem.ExecuteReader(string.Format(@" WITH xXx (ID,PARENTID,MDLAD,FRMID,FRMAD,FRMACIKLAMA,SIRANO,TURDETAYKOD) AS
                                            (
                                                SELECT 0, F.FORMID, '',F.FORMID,S.AD,S.ACIKLAMA,F.SIRANO,S.TURDETAYKOD FROM SERVISSIKKULLANILANLAR F ,SERVISLINANESNE S WHERE F.USERID = {0} AND F.FORMID = S.ID
                                                UNION ALL
                                                SELECT S.ID,S.PARENTID, S.AD,x.FRMID,x.FRMAD,x.FRMACIKLAMA,x.SIRANO,x.TURDETAYKOD FROM xXx x ,SERVISLINANESNE S
                                                WHERE x.PARENTID = S.ID
                                            )
                                         SELECT FRMID,MDLAD,FRMAD,FRMACIKLAMA,TURDETAYKOD From xXx 
                                         WHERE PARENTID = 0
                                         ORDER BY SIRANO", istek.KullaniciId), istek.KurumKod);
            List<FavouritesCL> add = new List<FavouritesCL>();
            foreach (DataRow row in dt.Rows)
            {
                FavouritesCL f = new FavouritesCL
                {
                    FormId = ObjeDonustur.LinaDbLong(row["FRMID"]),
                    ModulAd = ObjeDonustur.LinaDbString(row["MDLAD"]),
                    FormAd = ObjeDonustur.LinaDbString(row["FRMAD"]),
                    FormAciklama = ObjeDonustur.LinaDbString(row["FRMACIKLAMA"]),
                    TurDetayKod = ObjeDonustur.LinaDbInt(row["TURDETAYKOD"]),
                };
                add.Add(f);
            }
            return add;
        }

        /// <summary>
        /// The block first takes an exclusive table lock, so other sessions asking for the same
        /// lock wait until this transaction ends before reading MAX(ID) and MAX(SIRANO). SIRANO is
        /// the maximum across all users plus one, so a new favourite sorts after every existing
        /// one. The date parameter comes from the application clock.
        /// </summary>
        internal static void AddFavourites(FavouritesGType gType)
        {
            string sql = @"BEGIN LOCK TABLE SERVISSIKKULLANILANLAR IN EXCLUSIVE MODE;
                            INSERT INTO SERVISSIKKULLANILANLAR (
                            ID, USERID, FORMID, 
                            SIRANO, ILKKAYITKULLANICIID, ILKKAYITTARIHI, 
                            SONKAYITKULLANICIID, SONKAYITTARIHI, LINKID) 
                            VALUES ( (SELECT NVL(MAX(ID),0)+1 FROM SERVISSIKKULLANILANLAR ), :USERID, :FORMID, 
                            (SELECT NVL(MAX(SIRANO),0)+1 FROM SERVISSIKKULLANILANLAR ) , :ILKKAYITKULLANICIID, :TARIH, 
                            :ILKKAYITKULLANICIID, :TARIH, :LINKID ); END;";
            List<OracleParameter> param = new List<OracleParameter>();
            param.Add(new OracleParameter("USERID", gType.Istek.KullaniciId));
            param.Add(new OracleParameter("FORMID", gType.FormId));
            param.Add(new OracleParameter("ILKKAYITKULLANICIID", gType.Istek.KullaniciId));
            param.Add(new OracleParameter("TARIH", OracleDbType.Date, DateTime.Now, ParameterDirection.Input));
            param.Add(new OracleParameter("LINKID", gType.Istek.LinkNo));
            VtIslem.ExecuteNonQuery(sql, param, gType.Istek.KurumKod);
        }
        /// <summary>
        /// Removes every favourite row of this user for the form, including any duplicates.
        /// </summary>
        internal static void DeleteFavourites(FavouritesGType gType)
        {
            VtIslem.ExecuteNonQuery(string.Format("DELETE SERVISSIKKULLANILANLAR WHERE FORMID = {0} AND USERID = {1}", gType.FormId, gType.Istek.KullaniciId), gType.Istek.KurumKod);
        }

        /// <summary>
        /// Renumbers SIRANO from 1 in the order of gType.FormId, one UPDATE per form. Example: [30,
        /// 12, 7] gives 30→1, 12→2, 7→3. Favourites that are not in the list keep their old SIRANO.
        /// </summary>
        internal static void UpdateFavourites(FavouritesListGType gType)
        {
            int i = 1;
            foreach (long formId in gType.FormId)
            {
                VtIslem.ExecuteNonQuery(string.Format(@"BEGIN UPDATE SERVISSIKKULLANILANLAR 
                                SET SIRANO = {0},
                                SONKAYITKULLANICIID = {1},
                                SONKAYITTARIHI = SYSDATE,
                                LINKID = {2}
                                WHERE FORMID = {3} AND USERID = {1}; END;", i, gType.Istek.KullaniciId, gType.Istek.LinkNo, formId), gType.Istek.KurumKod);
                i++;
            }

        }
        /// <summary>
        /// KayitVarmi tells the caller whether a row was found. When there is none, the returned
        /// object has only default values apart from KayitVarmi = false.
        /// </summary>
        public static KullaniciCL OkuId(long id, string kurumKod)
        {
            KullaniciCL KullaniciCL = new KullaniciCL();
            DataTable dt = VtIslem.ExecuteReader(string.Format(@"SELECT 
                                        ID, KODU, ADI, SIFRE,  
                                           BSLTARIH, BTSTARIH, ILKKAYITKULLANICIID, 
                                           ILKKAYITTARIHI, SONKAYITKULLANICIID, SONKAYITTARIHI, 
                                           SICILID, SIFREGECERLILIKTARIH, KILITLI, 
                                           KILITTARIH, SONSIFREGUNCELLEMETARIH, GIRISTESIFREGUNCELLE, 
                                           SIFREHERZAMANGECERLI, SIFREDEGISTIREMEZ, TEKGIRISLIKKULLANICI, SISTEMYETKISI, 
                                           PROGRAMYETKISI,  RESIM, NVL(DORLEZATEMA,0) DORLEZATEMA, LINKID, MACID, 
                                           FIRMALISTESITAMYETKI, MOBILTAMYETKI
                                        FROM SERVISKULLANICI
                                        WHERE ID = {0} AND TIP = 1", id)
                                        , kurumKod);
            if (dt.Rows.Count == 0) { KullaniciCL.KayitVarmi = false; return KullaniciCL; }
            foreach (DataRow row in dt.Rows)
            {
                KullaniciCL.KayitVarmi = true;
                KullaniciCL.ID = ObjeDonustur.LinaDbLong(row["ID"]);
                KullaniciCL.KODU = row["KODU"].ToString();
                KullaniciCL.ADI = row["ADI"].ToString();
                KullaniciCL.SIFRE = row["SIFRE"].ToString();
                KullaniciCL.BSLTARIH = ObjeDonustur.LinaDbDate(row["BSLTARIH"]);
                KullaniciCL.BTSTARIH = ObjeDonustur.LinaDbDate(row["BTSTARIH"]);
                KullaniciCL.ILKKAYITKULLANICIID = ObjeDonustur.LinaDbLong(row["ILKKAYITKULLANICIID"]);
                KullaniciCL.ILKKAYITTARIHI = ObjeDonustur.LinaDbDate(row["ILKKAYITTARIHI"]);
                KullaniciCL.SONKAYITKULLANICIID = ObjeDonustur.LinaDbLong(row["SONKAYITKULLANICIID"]);
                KullaniciCL.SONKAYITTARIHI = ObjeDonustur.LinaDbDate(row["SONKAYITTARIHI"]);
                KullaniciCL.SICILID = ObjeDonustur.LinaDbLong(row["SICILID"]);
                KullaniciCL.SIFREGECERLILIKTARIH = ObjeDonustur.LinaDbDate(row["SIFREGECERLILIKTARIH"]);
                KullaniciCL.KILITLI = ObjeDonustur.LinaDbShort(row["KILITLI"]);
                KullaniciCL.KILITTARIH = ObjeDonustur.LinaDbDate(row["KILITTARIH"]);
                KullaniciCL.SONSIFREGUNCELLEMETARIH = ObjeDonustur.LinaDbDate(row["SONSIFREGUNCELLEMETARIH"]);
                KullaniciCL.GIRISTESIFREGUNCELLE = ObjeDonustur.LinaDbShort(row["GIRISTESIFREGUNCELLE"]);
                KullaniciCL.SIFREHERZAMANGECERLI = ObjeDonustur.LinaDbShort(row["SIFREHERZAMANGECERLI"]);
                KullaniciCL.SIFREDEGISTIREMEZ = ObjeDonustur.LinaDbShort(row["SIFREDEGISTIREMEZ"]);
                KullaniciCL.TEKGIRISLIKKULLANICI = ObjeDonustur.LinaDbShort(row["TEKGIRISLIKKULLANICI"]);
                KullaniciCL.SISTEMYETKISI = ObjeDonustur.LinaDbShort(row["SISTEMYETKISI"]);
                KullaniciCL.PROGRAMYETKISI = ObjeDonustur.LinaDbShort(row["PROGRAMYETKISI"]);
                // RESIM is copied as a byte array, or set to null when the column is NULL.
                KullaniciCL.RESIM = row["RESIM"] != DBNull.Value ? (byte[])row["RESIM"] : null;
                // The query maps NULL to 0, and 0 is then reported as 1. Example: NULL gives 0 and
                // then 1, while a stored 4 stays 4. TemaCek maps the same stored 0 differently.
                KullaniciCL.DORLEZATEMA = ObjeDonustur.LinaDbShort(row["DORLEZATEMA"]) != 0 ? ObjeDonustur.LinaDbShort(row["DORLEZATEMA"]) : (short)1;
                KullaniciCL.LINKID = ObjeDonustur.LinaDbLong(row["LINKID"]);
                KullaniciCL.MACID = ObjeDonustur.LinaDbString(row["MACID"]);
                KullaniciCL.FirmaListesindeTamYetkili = ObjeDonustur.LinaInt(row["FIRMALISTESITAMYETKI"]);
                KullaniciCL.MobildeTamYetkili = ObjeDonustur.LinaInt(row["MOBILTAMYETKI"]);
            }
            return KullaniciCL;
        }



        /// <summary>
        /// Looks up the ID with plain UPPER, not the Turkish-aware nls_upper used at login, and
        /// then reads the full row through OkuId.
        /// </summary>
        public static KullaniciCL OkuKey(string kodu, string kurumKod)
        {
            long kullaniciId = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar(string.Format("SELECT ID FROM SERVISKULLANICI WHERE UPPER(KODU) = UPPER({0}) AND TIP = 1", SqlVtIslem.SqlKolonEkle(kodu)),kurumKod));
            return KullaniciIslemleriCI.OkuId(kullaniciId, kurumKod);
        }

        /// <summary>
        /// Returns the user's ID on success, -112 when the licence count is full, or -111 when a
        /// new user's code already exists. A new user is first created with only ADI, KODU and TIP;
        /// then, for new and existing users alike, the remaining columns and RESIM are written by
        /// one UPDATE.
        /// </summary>
        internal static long KullaniciYaz(KullaniciCL kullanici, ServisIstek link)
        {

            KullaniciCL eski = new KullaniciCL();
            eski = KullaniciIslemleriCI.OkuId(kullanici.ID, link.KurumKod);
            // The licence count matters for new records and for records that were locked before,
            // since unlocking adds an active user. The count covers every row with KILITLI 0 and
            // KODU other than 'ADMIN', without a TIP filter. Example: KULLANICISAYISI 5 with 5
            // such rows gives 5 >= 5, so the method returns -112.
            if (!kullanici.KayitVarmi || eski.KILITLI == 1)
            {
                int kullaniciSayisi = 0;
                kullaniciSayisi = ObjeDonustur.LinaInt(VtIslem.ExecuteScalar(@"SELECT KULLANICISAYISI
                            FROM MUSTERI
                            WHERE LISANSKODU =" + SqlVtIslem.SqlKolonEkle(link.KurumKod), "YONETICI"));
                if (ObjeDonustur.LinaInt(VtIslem.ExecuteScalar("SELECT count(*) FROM SERVISKULLANICI WHERE KILITLI=0 AND KODU!='ADMIN'", link.KurumKod)) >= kullaniciSayisi)
                {
                    return -112;
                }
            }
            // The duplicate code check applies to new records only and compares codes with UPPER.
            if (kullanici.ID == 0 && ObjeDonustur.LinaLong(VtIslem.ExecuteScalar(string.Format("SELECT ID FROM SERVISKULLANICI WHERE UPPER(KODU) = UPPER({0}) AND TIP = 1", SqlVtIslem.SqlKolonEkle(kullanici.KODU)), link.KurumKod)) != 0)
            {
                return -111;
            }

            // The picture is set aside now, because for updates the kullanici variable is replaced
            // later by the stored row.
            byte[] resim = kullanici.RESIM;
            // insert is fixed from the incoming ID before kullaniciId is changed by the insert
            // step below.
            bool insert =kullanici.ID==0 ? true : false;

            string scriptColumn = "";
            string scriptLog = "";
            string scriptWhere = "";
            long kullaniciId = kullanici.ID;
            /////////////

            if (kullaniciId == 0)
            {
                // Creates the row with only ADI, KODU and TIP = 1 and returns its primary key. The
                // remaining columns are filled by the UPDATE at the end.
                kullaniciId = VtIslem.VtLinaId("SERVISKULLANICI", new LinaColumn { ColAd = "ID", ColValue = 0 }, GalvarexIdIslemTuru.IdArttirKeyYok, null, new List<LinaColumn>
                                {new LinaColumn{ColAd="ADI",ColValue=kullanici.ADI},
                                    new LinaColumn{ColAd="KODU",ColValue=kullanici.KODU},
                                    new LinaColumn{ColAd="TIP",ColValue=1}},
                                    link.KurumKod).PkValue;
            }


            ////////////

            if (insert)
            {
                // The first-record fields are set only for new records. DictionarySet adds them
                // only when isNewRecord is true, so updates never overwrite them.
                kullanici.ILKKAYITKULLANICIID = link.KullaniciId;
                kullanici.ILKKAYITTARIHI = link.SistemTarih;
            }
            kullanici.SONKAYITKULLANICIID = link.KullaniciId;
            kullanici.SONKAYITTARIHI = link.SistemTarih;
            kullanici.LINKID = link.LinkNo;
            // dicValue is built from the incoming values, before kullanici is replaced. It gives
            // both the SET list and the text logged as the new record.
            Dictionary<string, object> dicValue = DictionarySet(kullanici, insert);
            scriptColumn = SqlVtIslem.GetUpdate(dicValue);
            scriptLog = SqlVtIslem.GetLog(dicValue);
            // When full company-list rights are set, the user's KUL_DIGER_YETKI rows are deleted.
            if (kullanici.FirmaListesindeTamYetkili == 1)
            {
                VtIslem.ExecuteNonQuery("DELETE FROM KUL_DIGER_YETKI WHERE KULLANICIID=" + SqlVtIslem.SqlKolonEkle(kullanici.ID), link.KurumKod);
            }

            if (!insert)
            {
                // For updates, the stored row is read before the UPDATE runs, so VeriOncekiKayit
                // holds the values as they were before the change. Passing true here also puts the
                // first-record fields into that text.
                kullanici = KullaniciIslemleriCI.OkuId(kullaniciId, link.KurumKod);
                scriptWhere = SqlVtIslem.GetLog(DictionarySet(kullanici, true));
            }
            // For inserts, scriptWhere is still empty, so no previous values are logged.
            Log lg = new Log()
            {
                Islem = insert ? VtIslemTur.Insert : VtIslemTur.Update,
                LinkId = link.LinkNo,
                IslemTarihi = link.SistemTarih.Value,
                GalvarexNesneId = link.LinaNesneId,
                Tablo = "SERVISKULLANICI",
                TabloKayitId = kullaniciId,
                VeriOncekiKayit = scriptWhere,
                VeriSonrakiKayit = scriptLog
            };
            // The log is written before the UPDATE statement runs.
            lg.LogYaz(link.KurumKod);
            // RESIM goes in as a BLOB parameter, while the other columns come from the SET text
            // built by SqlVtIslem.GetUpdate.
            string sql = string.Format("UPDATE SERVISKULLANICI SET {0} ,RESIM = :RESIM WHERE ID = {1} AND TIP = 1", scriptColumn, kullaniciId);
            // Uses its own connection so the BLOB parameter can be added directly to the command.
            // The finally block closes it even when the UPDATE throws.
            VtBaglan vt = new VtBaglan();
            vt.Open(link.KurumKod);
            vt.CmdIslem.CommandType = System.Data.CommandType.Text;
            vt.CmdIslem.CommandText = sql;
            vt.CmdIslem.Parameters.Add("RESIM", OracleDbType.Blob).Value = resim;
            try
            {
                vt.CmdIslem.ExecuteNonQuery();
            }
            finally
            {
                vt.Close();
            }
            return kullaniciId;
        }
        /// <summary>
        /// Always writes to the row of the calling user taken from the request, and returns
        /// VtIslem.ExecuteNonQuery's result.
        /// </summary>
        internal static int ResimYukle(ServisIstek link, byte[] resim)
        {
            string sql = string.Format("UPDATE SERVISKULLANICI SET RESIM = :RESIM WHERE ID = {0} AND TIP = 1", link.KullaniciId);
            List<OracleParameter> param = new List<OracleParameter>
            {
                new OracleParameter("RESIM",OracleDbType.Blob){Value=resim}
            };
            return VtIslem.ExecuteNonQuery(sql, param, link.KurumKod);
        }
        internal static byte[] ResimCek(ServisIstek link)
        {
            object resim = VtIslem.ExecuteScalar(string.Format("SELECT RESIM FROM SERVISKULLANICI WHERE ID = {0} AND TIP = 1", link.KullaniciId), link.KurumKod);
            // A NULL RESIM column comes back as DBNull, which is turned into null for the caller.
            if (resim == DBNull.Value) return null;
            return (byte[])resim;
        }
        /// <summary>
        /// Keys are column names for SqlVtIslem.GetUpdate and GetLog. RESIM, PROGRAMYETKISI,
        /// DORLEZATEMA and MACID are not included, so KullaniciYaz never changes them through this
        /// dictionary; RESIM is written separately.
        /// </summary>
        private static Dictionary<string, object> DictionarySet(KullaniciCL kullanici, bool isNewRecord)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("KODU", kullanici.KODU);
            dic.Add("ADI", kullanici.ADI);
            dic.Add("BSLTARIH", kullanici.BSLTARIH);
            dic.Add("BTSTARIH", kullanici.BTSTARIH);
            if (isNewRecord)
            {
                dic.Add("ILKKAYITKULLANICIID", kullanici.ILKKAYITKULLANICIID);
                dic.Add("ILKKAYITTARIHI", kullanici.ILKKAYITTARIHI);
            }
            dic.Add("SONKAYITKULLANICIID", kullanici.SONKAYITKULLANICIID);
            dic.Add("SONKAYITTARIHI", kullanici.SONKAYITTARIHI);
            dic.Add("SICILID", kullanici.SICILID);
            dic.Add("SIFRE", kullanici.SIFRE);
            dic.Add("SIFREGECERLILIKTARIH", kullanici.SIFREGECERLILIKTARIH);
            dic.Add("KILITLI", kullanici.KILITLI);
            dic.Add("KILITTARIH", kullanici.KILITTARIH);
            dic.Add("GIRISTESIFREGUNCELLE", kullanici.GIRISTESIFREGUNCELLE);
            dic.Add("SIFREHERZAMANGECERLI", kullanici.SIFREHERZAMANGECERLI);
            dic.Add("SIFREDEGISTIREMEZ", kullanici.SIFREDEGISTIREMEZ);
            dic.Add("TEKGIRISLIKKULLANICI", kullanici.TEKGIRISLIKKULLANICI);
            dic.Add("SISTEMYETKISI", kullanici.SISTEMYETKISI);
            dic.Add("LINKID", kullanici.LINKID);
            dic.Add("FIRMALISTESITAMYETKI", kullanici.FirmaListesindeTamYetkili);
            dic.Add("MOBILTAMYETKI", kullanici.MobildeTamYetkili);
            return dic;
        }

        /// <summary>
        /// Runs the SQL text exactly as the caller built it, against the customer's KurumKod.
        /// </summary>
        internal static void YetkiYaz(string sql, string kurumKod)
        {
            VtIslem.ExecuteNonQuery(sql, kurumKod);
        }
        /// <summary>
        /// Islem chooses the statement for each item: 1 inserts with ID set to MAX(ID) + 1, 2
        /// updates all fields by Id, and 3 deletes by Id. The items run one by one in list order,
        /// each as its own call.
        /// </summary>
        internal static void KullaniciIzinAdresYaz(List<ServisKullaniciIzinAdresCL> list, string kurumKod)
        {
            foreach (ServisKullaniciIzinAdresCL item in list)
            {
                string sql = "";
                if (item.Islem == 1)
                {
                    sql = string.Format(@"INSERT INTO SERVISKULLANICIIZINADRES ( ID, KULLANICIID, TURID, IZIN, ADRES) 
                                        VALUES ( (SELECT NVL(MAX(ID),0) + 1 FROM SERVISKULLANICIIZINADRES),
                                         {0},
                                         {1},
                                         {2},
                                         {3} )", SqlVtIslem.SqlKolonEkle(item.KullaniciId), SqlVtIslem.SqlKolonEkle(item.TurId), SqlVtIslem.SqlKolonEkle(item.Izin), SqlVtIslem.SqlKolonEkle(item.Adres));

                }
                else if (item.Islem == 2)
                {
                    sql = string.Format(@"UPDATE SERVISKULLANICIIZINADRES
                                            SET    KULLANICIID = {0},
                                                   TURID       = {1},
                                                   IZIN        = {2},
                                                   ADRES       = {3}
                                            WHERE  ID          = {4}", SqlVtIslem.SqlKolonEkle(item.KullaniciId), SqlVtIslem.SqlKolonEkle(item.TurId), SqlVtIslem.SqlKolonEkle(item.Izin), SqlVtIslem.SqlKolonEkle(item.Adres),SqlVtIslem.SqlKolonEkle(item.Id));
                }
                else if (item.Islem == 3)
                {
                    sql = string.Format("DELETE SERVISKULLANICIIZINADRES WHERE ID = {0}", item.Id);
                }
                VtIslem.ExecuteNonQuery(sql, kurumKod);
            }


        }



        internal static void TemaKaydet(long UserId, short TemaId, string kurumKod)
        {
            // Writes TemaId as given, with no range check.
            VtIslem.ExecuteNonQuery(string.Format(@"UPDATE SERVISKULLANICI
                                                    SET DORLEZATEMA = {0}
                                                    WHERE ID = {1} AND TIP = 1", TemaId, UserId), kurumKod);
        }

        internal static short TemaCek(long UserId, string kurumKod)
        {
            // The SQL turns NULL or 0 into 7, and the C# code turns 7 or any value ≤ 0 into 3.
            // Example: NULL gives 7 and then 3; a stored 7 gives 3; a stored 5 gives 5.
            short tema = ObjeDonustur.LinaShort(VtIslem.ExecuteScalar(string.Format(@"SELECT 
                                                    CASE
                                                    WHEN NVL(DORLEZATEMA,0) = 0 THEN 7
                                                    ELSE  DORLEZATEMA
                                                    END DORLEZATEMA 
                                                    FROM SERVISKULLANICI
                                                    WHERE ID = {0} AND TIP = 1", UserId), kurumKod));
            return (short)(tema == 7 || tema <= 0 ? 3 : tema);
        }

        /// <summary>
        /// With a logged-in KullaniciId, it updates only when the stored SIFRE equals FNSIFRELE of
        /// the old password. Without one, it matches the code in a Turkish-aware, case-insensitive
        /// way and also accepts a NULL stored password. It returns VtIslem.ExecuteNonQuery's
        /// result.
        /// </summary>
        internal static int SifreDegistir(KullaniciISlemleriType gType)
        {
            string sql = "";
            if (gType.Istek.KullaniciId != 0)
            {
                sql = string.Format(@"UPDATE SERVISKULLANICI
                                  SET SIFRE = FNSIFRELE({0}),
                                      SONKAYITTARIHI = SYSDATE,
                                      SONSIFREGUNCELLEMETARIH = SYSDATE
                                  WHERE ID = {1} AND TIP = 1 AND SIFRE = FNSIFRELE({2})", SqlVtIslem.SqlKolonEkle(gType.YeniSifre), SqlVtIslem.SqlKolonEkle(gType.Istek.KullaniciId), SqlVtIslem.SqlKolonEkle(gType.EskiSifre));
            }
            else
            {
                // A blank old password is sent as a single space, the same value the login query
                // substitutes for a null password before FNSIFRELE.
                sql = string.Format(@"UPDATE SERVISKULLANICI
                                  SET SIFRE = FNSIFRELE({0}),
                                      SONKAYITTARIHI = SYSDATE,
                                      SONSIFREGUNCELLEMETARIH = SYSDATE
                                  WHERE nls_upper(KODU, 'NLS_SORT = XTURKISH') = nls_upper({1}, 'NLS_SORT = XTURKISH') AND TIP = 1 AND (SIFRE IS NULL OR SIFRE = FNSIFRELE({2}))", SqlVtIslem.SqlKolonEkle(gType.YeniSifre), SqlVtIslem.SqlKolonEkle(gType.Istek.KullaniciKod), gType.EskiSifre.Trim() == "" ? "' '" : SqlVtIslem.SqlKolonEkle(gType.EskiSifre));
            }

            return VtIslem.ExecuteNonQuery(sql, gType.Istek.KurumKod);
        }

        /// <summary>
        /// Loads all DILDESTEGI rows from YONETICI, ordered by TIP and then NESNEKODU, as table
        /// "DILDESTEGI" inside a DataSet named "DATA".
        /// </summary>
        public static DataSet DilDestegi()
        {
            DataSet ds = new DataSet("DATA");
            DataTable dt = VtIslem.ExecuteReader(@"SELECT * FROM DILDESTEGI ORDER BY TIP, NESNEKODU","YONETICI");
            dt.TableName = "DILDESTEGI";
            ds.Tables.Add(dt);
            return ds;
        }

    }

}
