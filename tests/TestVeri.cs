/*
 * Static helpers run SQL on an institution's schema through VtIslem, KURUM1 unless another code is
 * given, and build the users and rights tables that the role and user tests send.
 */
using System;
using System.Data;
using ValleLio.WS.CVt;
using ValleLio.WS.Vt;

namespace ValleLio.WS.Tests
{
    /// <summary>Rows the tests set up in an institution's schema, behind the licence checks.</summary>
    internal static class TestVeri
    {
        public const long DataAktarFormu = 9991625160312, KullaniciLogFormu = 9991313452395;
        public static string DataAktarFullAd => "[" + new ModulObje.ModObje().Nesneler[0].Aciklama + "].[Yedekleme İşlemleri]";

        public static int Sql(string sql, string kurum = ServisFixture.Kurum) => VtIslem.ExecuteNonQuery(sql, kurum);
        /// <summary>
        /// A null or DBNull scalar, such as MAX(ID) over an empty table, counts as 0; any other
        /// value goes through Convert.ToInt64.
        /// </summary>
        public static long Sayi(string sql, string kurum = ServisFixture.Kurum) => VtIslem.ExecuteScalar(sql, kurum) is object o && !(o is DBNull) ? Convert.ToInt64(o) : 0;
        public static DataTable Tablo(string sql, string kurum = ServisFixture.Kurum) => VtIslem.ExecuteReader(sql, kurum);

        /// <summary>Inserts a row with the table's next ID (as the product's MAX+1 ids do) and returns that ID.</summary>
        public static long Ekle(string tablo, string kolonlar, string degerler, string kurum = ServisFixture.Kurum)
        {
            // The new ID is computed inside the same INSERT, so an empty table gets 1; the MAX(ID)
            // read after it returns that row's ID only while no other writer inserts in between.
            Sql($"INSERT INTO {tablo} (ID, {kolonlar}) SELECT NVL(MAX(ID), 0) + 1, {degerler} FROM {tablo}", kurum);
            return Sayi($"SELECT MAX(ID) FROM {tablo}", kurum);
        }
        public static string Metin(string sql, string kurum = ServisFixture.Kurum) => VtIslem.ExecuteScalar(sql, kurum)?.ToString();

        /// <summary>User U{id} (TIP 1, unlocked, no rights), reset on a rerun.</summary>
        public static void Kullanici(long id, string sifre = null, string ek = "", string kurum = ServisFixture.Kurum)
        {
            string s = sifre == null ? "NULL" : $"FNSIFRELE('{sifre}')";
            // The minimal row is inserted only when missing, and the UPDATE then resets every
            // listed column, so a rerun starts from the same user whatever an earlier run left.
            if (Sayi($"SELECT COUNT(*) FROM SERVISKULLANICI WHERE ID = {id}", kurum) == 0)
                Sql($"INSERT INTO SERVISKULLANICI (ID, KODU, TIP) VALUES ({id}, 'U{id}', 1)", kurum);
            Sql($@"UPDATE SERVISKULLANICI SET KODU = 'U{id}', ADI = 'Kullanici {id}', SIFRE = {s}, KILITLI = 0, KILITTARIH = NULL, MACID = NULL,
                   SISTEMYETKISI = 0, PROGRAMYETKISI = 0, FIRMALISTESITAMYETKI = 0, DORLEZATEMA = NULL, RESIM = NULL WHERE ID = {id}", kurum);
            // ek is a raw SET clause applied after the reset, for example "FIRMALISTESITAMYETKI =
            // 1".
            if (ek != "") Sql($"UPDATE SERVISKULLANICI SET {ek} WHERE ID = {id}", kurum);
            Sql($"DELETE FROM SERVISKULLANICIYETKILERI WHERE KULLANICIID = {id}", kurum);
        }

        /// <summary>The rights table a client sends with a user or role.</summary>
        public static DataTable Yetkiler(params (int tur, long yetkiId, int yetki, int yetki1)[] satirlar)
        {
            var dt = new DataTable("YETKI");
            // All four columns are Int64 and the tuple's int members are stored into them; with no
            // rows given it is an empty table that still carries the columns.
            foreach (var c in new[] { "TURID", "YETKIID", "YETKI", "YETKI1" }) dt.Columns.Add(c, typeof(long));
            foreach (var s in satirlar) dt.Rows.Add(s.tur, s.yetkiId, s.yetki, s.yetki1);
            return dt;
        }
    }
}
