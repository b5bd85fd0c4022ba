/*
 * Tests the general, start and link services. Connection settings returned by the service must
 * match app.config: service URLs, the encrypted licence number, binding limits and server paths.
 * Form and button rights must come only from a role linked to the user. The module list must hold
 * only registered modules whose ISLEM is 0. Link reading must refuse bad link numbers, wrong
 * passwords and locked users. Test rows are seeded by SQL with fixed ids in the 904xx to 906xx
 * range, plus user 121.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ValleLio.Lib.CInterface;
using ValleLio.Lib.CIstek;
using ValleLio.Lib.GalvarexNesne;
using ValleLio.WS.CIslem;
using Xunit;
using static ValleLio.WS.Tests.TestVeri;

namespace ValleLio.WS.Tests
{
    [Collection("Servis")]
    public class GenelTests
    {
        const string K = ServisFixture.Kurum;
        /// <summary>
        /// Reads an appSettings value of the test's own config, which is the expected value for
        /// each comparison.
        /// </summary>
        static string Ayar(string anahtar) => ConfigurationManager.AppSettings[anahtar];

        [Fact]
        public void BaglantiAyarlari_AppConfigtenGelir()
        {
            var s = ServisFixture.Kanal<ISrvGenelSV>("SrvGenelSV");
            Assert.True(s.ServisKontrol());

            // The local flag true pairs with ServisAdresleri and false with ServisAdresleriUzak.
            foreach (var (yerel, anahtar) in new[] { (true, "ServisAdresleri"), (false, "ServisAdresleriUzak") })
            {
                var adres = s.GetAdress(yerel);
                Assert.Equal(17, adres.Url.ServiceUrls.Count);
                // The name=url pairs, joined by commas in returned order, must equal the setting
                // text exactly, so order and count both matter.
                Assert.Equal(Ayar(anahtar), string.Join(",", adres.Url.ServiceUrls.Select(u => u.UrlAd + "=" + u.Url)));
                // The licence number travels encrypted (AES-256-CBC, IV first, key = SHA-256 of the product's key).
                byte[] veri = Convert.FromBase64String(adres.LisansNo);
                using var aes = Aes.Create();
                aes.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("<ENCRYPTION_KEY_PLACEHOLDER>"));
                // The first 16 bytes are the IV, and the cipher text starts at offset 16.
                aes.IV = veri.Take(16).ToArray();
                using var cozucu = new CryptoStream(new MemoryStream(veri, 16, veri.Length - 16), aes.CreateDecryptor(), CryptoStreamMode.Read);
                Assert.Equal(Ayar("LisansNo"), new StreamReader(cozucu, Encoding.UTF8).ReadToEnd());
            }

            var b = s.LinaBasicHttpBindingBilileri();
            // Each name is read by reflection from the returned binding object and compared as
            // text with the setting of the same key, so every name must exist as a property on
            // that type.
            foreach (var ad in "MaxBufferPoolSize MaxBufferSize MaxReceivedMessageSize CloseTimeout OpenTimeout ReceiveTimeout SendTimeout MaxArrayLength MaxBytesPerRead MaxDepth MaxStringContentLength MaxNameTableCharCount".Split(' '))
                Assert.Equal(Ayar(ad), b.GetType().GetProperty(ad).GetValue(b).ToString());

            // The server path is the update path and the IIS path joined by a semicolon.
            Assert.Equal(Ayar("ServisUpdatePath") + ";" + Ayar("ServisIISPath"), s.ServerPath(ServisFixture.Istek()));
        }

        [Fact]
        public void Yetki_RolUzerindenVerilirVerilmeyenReddedilir()
        {
            const long rol = 90401, buton = 90402;
            Kullanici(104);
            Sql($"DELETE FROM SERVISGRUPYETKILERI WHERE GRUPID = {rol}");
            // The role row is inserted only when missing, while its rights are deleted and rebuilt
            // on every run.
            if (Sayi($"SELECT COUNT(*) FROM SERVISGRUPAD WHERE ID = {rol}") == 0) Sql($"INSERT INTO SERVISGRUPAD (ID, AD) VALUES ({rol}, 'ROL404')");
            // IDs come from MAX(ID)+1 inside the insert; NVL gives 1 for an empty table. One row
            // grants the DataAktarFormu form, the other grants the button with YETKI 1 and YETKI1
            // 0.
            Sql($"INSERT INTO SERVISGRUPYETKILERI (ID, GRUPID, TURID, YETKIID, YETKI, YETKI1) VALUES ((SELECT NVL(MAX(ID),0)+1 FROM SERVISGRUPYETKILERI), {rol}, 3, {DataAktarFormu}, 1, 0)");
            Sql($"INSERT INTO SERVISGRUPYETKILERI (ID, GRUPID, TURID, YETKIID, YETKI, YETKI1) VALUES ((SELECT NVL(MAX(ID),0)+1 FROM SERVISGRUPYETKILERI), {rol}, 5, {buton}, 1, 0)");
            // Links user 104 to the role; the rights asserted below reach the user only through
            // this row.
            Sql($"INSERT INTO SERVISKULLANICIYETKILERI (ID, KULLANICIID, TURID, YETKIID, YETKI) VALUES ((SELECT NVL(MAX(ID),0)+1 FROM SERVISKULLANICIYETKILERI), 104, 6, {rol}, 1)");

            var s = ServisFixture.Kanal<ISrvGenelSV>("SrvGenelSV");
            Assert.True(s.LinaYetki(ServisFixture.Istek(), 104, 3, DataAktarFormu));
            // KullaniciLogFormu was not granted to the role, so it is refused.
            Assert.False(s.LinaYetki(ServisFixture.Istek(), 104, 3, KullaniciLogFormu));
            Assert.True(s.KayitButonYetki(ServisFixture.Istek(), 104, ButonYetkiTur.Yetki, buton));
            // Yetki1 is refused because the button row stores YETKI1 as 0.
            Assert.False(s.KayitButonYetki(ServisFixture.Istek(), 104, ButonYetkiTur.Yetki1, buton));
        }

        [Fact]
        public void ModulKontrol_KayitliSurumler()
        {
            Sql("DELETE FROM SERVISMODULKONTROL WHERE ID IN (90601, 90602)");
            // Only the ISLEM 0 module is expected in the result; the ISLEM 1 one must be left out.
            Sql("INSERT INTO SERVISMODULKONTROL (ID, MODULAD, VERSIYON, ISLEM) VALUES (90601, 'Test606.WS.dll', '1.2.3.4', 0)");
            Sql("INSERT INTO SERVISMODULKONTROL (ID, MODULAD, VERSIYON, ISLEM) VALUES (90602, 'Test606b.WS.dll', '9.9', 1)");
            var dt = ServisFixture.Kanal<ISrvStartSV>("SrvStartSV").ModulKontrol(new StartType { KurumKod = K });
            Assert.Equal("SERVISMODULKONTROL", dt.TableName);
            var satirlar = dt.Rows.Cast<DataRow>();
            Assert.Equal("1.2.3.4", Assert.Single(satirlar, r => r["MODULAD"].ToString() == "Test606.WS.dll")["VERSIYON"]);
            Assert.DoesNotContain(satirlar, r => r["MODULAD"].ToString() == "Test606b.WS.dll");
        }

        [Fact]
        public void LinkOku_Redleri()
        {
            Kullanici(121, "s121");
            // The stored password is passed back as is to produce and read the link.
            string sifre = Metin("SELECT SIFRE FROM SERVISKULLANICI WHERE ID = 121");
            var ci = new LinaLinkIslemCI();
            long no = ci.LinkUret(new Link { KullaniciId = 121, Tarih = DateTime.Today, MacId = "AA-21", KurumKod = K, KullaniciSifre = sifre }).LinkNo;

            // A negative link number is refused with the same message by both LinkOku overloads.
            Assert.Equal("Link Numarası Hatalı!", Assert.Throws<Exception>(() => ci.LinkOku(new Link { LinkNo = -121, KurumKod = K, KullaniciSifre = sifre })).Message);
            Assert.Equal("Link Numarası Hatalı!", Assert.Throws<Exception>(() => ci.LinkOku(-121, K)).Message);
            // A valid link with a null password is refused.
            Assert.Equal("Kullanıcı Şifresi Hatalı!", Assert.Throws<Exception>(() => ci.LinkOku(new Link { LinkNo = no, KurumKod = K, KullaniciSifre = null })).Message);
            Assert.Equal(121, ci.LinkOku(new Link { LinkNo = no, KurumKod = K, KullaniciSifre = sifre }).KullaniciId);
            // Locking the user makes the previously valid link fail.
            Sql("UPDATE SERVISKULLANICI SET KILITLI = 1 WHERE ID = 121");
            Assert.Equal("Kullanıcı devre dışı bırakılmış", Assert.Throws<Exception>(() => ci.LinkOku(new Link { LinkNo = no, KurumKod = K, KullaniciSifre = sifre })).Message);
        }
    }
}
