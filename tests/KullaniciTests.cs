/*
 * Exercises the user service and the general service's LinkUret against the test institution. Each
 * test creates its own user with TestVeri's Kullanici under a distinct ID. The tests cover a
 * refused login, link creation and its stored row, password changes, the permission-based menu
 * tree, reading a user and writing its permissions, the order of favourites, theme and picture,
 * and language texts read from YONETICI.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using ValleLio.Lib.CInterface;
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;
using Xunit;
using static ValleLio.WS.Tests.TestVeri;

namespace ValleLio.WS.Tests
{
    [Collection("Servis")]
    public class KullaniciTests
    {
        const string K = ServisFixture.Kurum;
        /// <summary>
        /// Defaults to user ID 1; a fresh request is built on every call.
        /// </summary>
        static ServisIstek Istek(long id = 1) => ServisFixture.Istek(id);
        static ISrvKullaniciSV Servis() => ServisFixture.Kanal<ISrvKullaniciSV>("SrvKullaniciSV");

        [Fact]
        public void GirisVeLink_LisanssizKurumReddedilirLinkUretilir()
        {
            var giris = Servis().KullaniciDogrula(new KullaniciBilgileriCL { KurumKod = K, KullaniciKod = "ADMIN", Password = "x" });
            // The login is refused with HataTipi 7 and no user ID (-1).
            Assert.Equal(7, giris.HataTipi);
            Assert.Equal(-1, giris.KullaniciId);

            Kullanici(101, "s101");
            // The stored SIFRE value, not the plain text s101, is what LinkUret compares
            // KullaniciSifre against; the plain "yanlis" below is refused.
            string sifre = Metin("SELECT SIFRE FROM SERVISKULLANICI WHERE ID = 101");
            var genel = ServisFixture.Kanal<ISrvGenelSV>("SrvGenelSV");
            var link = genel.LinkUret(new Link { KullaniciId = 101, Tarih = DateTime.Today, IpNo = "10.0.0.101", MacId = "AA-01-01", KurumKod = K, KullaniciSifre = sifre });
            // A positive LinkNo is the ID of the new SERVISLINK row, checked below together with
            // the MACID now saved on the user.
            Assert.True(link.LinkNo > 0);
            Assert.Equal(("U101", "Kullanici 101", "AA-01-01", "10.0.0.101"), (link.KullaniciKodu, link.KullaniciAdi, link.MacId, link.IpNo));
            Assert.Equal(1, Sayi($"SELECT COUNT(*) FROM SERVISLINK WHERE ID = {link.LinkNo} AND KULLANICIID = 101 AND MACID = 'AA-01-01'"));
            Assert.Equal("AA-01-01", Metin("SELECT MACID FROM SERVISKULLANICI WHERE ID = 101"));

            var yanlis = Assert.ThrowsAny<FaultException>(() => genel.LinkUret(new Link { KullaniciId = 101, Tarih = DateTime.Today, MacId = "AA-01-01", KurumKod = K, KullaniciSifre = "yanlis" }));
            Assert.Equal("Kullanıcı Şifresi Hatalı!", yanlis.Message);
        }

        [Fact]
        public void SifreDegistir_KodlaIlkSifreSonraIdIle()
        {
            Kullanici(102);
            var ilk = new ServisIstek { KurumKod = K, KullaniciKod = "u102" };
            // The first password is set by user code with an empty old password, and the
            // lower-case u102 still finds the user; 1 means changed.
            Assert.Equal(1, Servis().SifreDegistir(new KullaniciISlemleriType { Istek = ilk, EskiSifre = "", YeniSifre = "bir102" }));
            // A wrong old password returns 0 and changes nothing, since the next call still
            // succeeds with bir102.
            Assert.Equal(0, Servis().SifreDegistir(new KullaniciISlemleriType { Istek = Istek(102), EskiSifre = "yanlis", YeniSifre = "iki102" }));
            Assert.Equal(1, Servis().SifreDegistir(new KullaniciISlemleriType { Istek = Istek(102), EskiSifre = "bir102", YeniSifre = "iki102" }));
            // The stored password equals FNSIFRELE applied to the new text, and the change date is
            // set.
            Assert.Equal(1, Sayi("SELECT COUNT(*) FROM SERVISKULLANICI WHERE ID = 102 AND SIFRE = FNSIFRELE('iki102') AND SONSIFREGUNCELLEMETARIH IS NOT NULL"));
        }

        [Fact]
        public void KullaniciModulleri_YetkiyeGoreMenuAgaci()
        {
            Kullanici(105);
            // Grants user 105 one permission, TURID 3, for the KullaniciLogFormu form;
            // NVL(MAX(ID),0)+1 picks the next row ID.
            Sql($"INSERT INTO SERVISKULLANICIYETKILERI (ID, KULLANICIID, TURID, YETKIID, YETKI) VALUES ((SELECT NVL(MAX(ID),0)+1 FROM SERVISKULLANICIYETKILERI), 105, 3, {KullaniciLogFormu}, 1)");
            // With Versiyon 2 and ParametrikAlan 999, user 1 gets five forms; they are sorted by
            // ordinal comparison so the expected order is stable.
            var admin = Servis().KullaniciModulleriVs(new KullaniciModulType { Istek = Istek(), Versiyon = 2, ParametrikAlan = 999L }).Table;
            Assert.Equal("V_SERVISLINANESNE", admin.TableName);
            Assert.Equal(new[] { "FrmDataAktar", "RapKullaniciLog", "RapMusteriHesapHareket", "TeknikIslemler", "Yetkilendirmeler" },
                admin.Rows.Cast<DataRow>().Select(r => r["AD"].ToString()).OrderBy(a => a, StringComparer.Ordinal));
            var kullanici = Servis().KullaniciModulleriVs(new KullaniciModulType { Istek = Istek(105), Versiyon = 2, ParametrikAlan = 999L }).Table;
            // User 105 sees only the form it was granted.
            Assert.Equal("RapKullaniciLog", Assert.Single(kullanici.Rows.Cast<DataRow>())["AD"]);
            // No module is licensed to the institution: the full menu is empty.
            Assert.Empty(Servis().KullaniciModulleriVs(new KullaniciModulType { Istek = Istek(), Versiyon = 5 }).Table.Rows);
        }

        [Fact]
        public void Kullanici_ListeOkuYetkiAdresYaz()
        {
            Kullanici(107);
            Sql("DELETE FROM SERVISKULLANICIIZINADRES WHERE KULLANICIID = 107");
            var s = Servis();
            // Reads user 107 through a user-1 request each time, so values written between calls
            // are read back afresh.
            KullaniciYetkilerim Getir() => s.KullaniciGetir(new KullaniciYetkilerimGType { Istek = Istek(), KullaniciBilgisi = new KullaniciCL { ID = 107 } });
            Assert.Contains(s.KullaniciList(Istek()), k => k.ID == 107 && k.ADI == "Kullanici 107 ( U107 )");
            // The list is refused to a request hashed without the server's licence number.
            var lisanssiz = Istek();
            lisanssiz.KurumLisans = null;
            // The hash is recomputed after KurumLisans is cleared, so the licence is the only
            // difference from a valid request.
            lisanssiz.GetDestekHashCode();
            Assert.Equal("HashCode hatası!", Assert.ThrowsAny<FaultException>(() => s.KullaniciList(lisanssiz)).Message);

            var oku = Getir();
            Assert.True(oku.Kullanici.KayitVarmi);
            Assert.Equal("U107", oku.Kullanici.KODU);
            // The newly created user starts with no permissions.
            Assert.Empty(oku.KullaniciYetki);
            oku.Kullanici.ADI = "Yeni Ad 107";
            // One save writes the new name, one allowed address and one permission, and returns
            // the user's ID, 107.
            long id = s.KullaniciYetkiYaz(new KullaniciYetkileriDegisiklikGType
            {
                Istek = Istek(), Kullanici = oku.Kullanici, Sql = "",
                IzinAdreses = new List<ServisKullaniciIzinAdresCL> { new() { KullaniciId = 107, TurId = 1, Adres = "AA-07-07", Islem = 1 } },
                DataYetki = Yetkiler((3, DataAktarFormu, 1, 0))
            });
            Assert.Equal(107, id);
            oku = Getir();
            Assert.Equal("Yeni Ad 107", oku.Kullanici.ADI);
            var yetki = Assert.Single(oku.KullaniciYetki);
            // FULLAD comes back filled in for the granted form, matching DataAktarFullAd.
            Assert.Equal((3, DataAktarFormu, (short?)1, DataAktarFullAd), (yetki.TURID, yetki.YETKIID, yetki.YETKI, yetki.FULLAD));
            Assert.Equal("AA-07-07", Assert.Single(oku.IzinAdreses).Adres);

            // A new user needs a free licensed user; the institution has none.
            Assert.Equal(-112, s.KullaniciYetkiYaz(new KullaniciYetkileriDegisiklikGType
            {
                Istek = Istek(), Kullanici = new KullaniciCL { KODU = "U107YENI", ADI = "Yeni" }, Sql = "", DataYetki = Yetkiler()
            }));
            // After the -112 result, no row with the new code was written.
            Assert.Equal(0, Sayi("SELECT COUNT(*) FROM SERVISKULLANICI WHERE KODU = 'U107YENI'"));
        }

        [Fact]
        public void Favoriler_EkleListeSiralaSil()
        {
            Kullanici(109);
            Sql("DELETE FROM SERVISSIKKULLANILANLAR WHERE USERID = 109");
            var s = Servis();
            s.AddFavourites(new FavouritesGType { Istek = Istek(109), FormId = DataAktarFormu });
            s.AddFavourites(new FavouritesGType { Istek = Istek(109), FormId = KullaniciLogFormu });
            var liste = s.FavouritesList(Istek(109));
            // FavouritesList returns the forms in the order they were added, each with its module,
            // form name and description.
            Assert.Equal(new[] { DataAktarFormu, KullaniciLogFormu }, liste.Select(f => f.FormId));
            Assert.Equal(("ValleLio", "FrmDataAktar", "Yedekleme İşlemleri", 1), (liste[0].ModulAd, liste[0].FormAd, liste[0].FormAciklama, liste[0].TurDetayKod));

            // UpdateFavourites takes the full ID list and reorders the favourites to match it.
            s.UpdateFavourites(new FavouritesListGType { Istek = Istek(109), FormId = new List<long> { KullaniciLogFormu, DataAktarFormu } });
            Assert.Equal(new[] { KullaniciLogFormu, DataAktarFormu }, s.FavouritesList(Istek(109)).Select(f => f.FormId));

            s.DeleteFavourites(new FavouritesGType { Istek = Istek(109), FormId = KullaniciLogFormu });
            // Deleting one favourite leaves only the other.
            Assert.Equal(DataAktarFormu, Assert.Single(s.FavouritesList(Istek(109))).FormId);
        }

        [Fact]
        public void TemaVeResim_KaydetCek()
        {
            Kullanici(110);
            var s = Servis();
            // A user with no saved theme gets 3; after FormId 5 is saved as the theme, 5 comes
            // back.
            Assert.Equal(3, s.TemaCek(Istek(110)));
            s.TemaKaydet(new FavouritesGType { Istek = Istek(110), FormId = 5 });
            Assert.Equal(5, s.TemaCek(Istek(110)));

            var resim = new byte[] { 137, 80, 78, 71, 0, 255 };
            // ResimYukle returns 1 on saving, and ResimCek returns the same bytes.
            Assert.Equal(1, s.ResimYukle(Istek(110), resim));
            Assert.Equal(resim, s.ResimCek(Istek(110)));
        }

        [Fact]
        public void DilDestegi_YoneticiMetinleri()
        {
            // The marker row is inserted only when it is missing, so reruns add no duplicates.
            if (Sayi("SELECT COUNT(*) FROM DILDESTEGI WHERE NESNEKODU = 'TEST_DIL_11'", "YONETICI") == 0)
                Sql("INSERT INTO DILDESTEGI (TIP, NESNEKODU) VALUES (11, 'TEST_DIL_11')", "YONETICI");
            var ds = Servis().DilDestegi(new KullaniciISlemleriType { Istek = Istek() });
            // The DILDESTEGI table in the returned DataSet carries YONETICI's rows, found here by
            // the marker code and TIP 11.
            Assert.Contains(ds.Tables["DILDESTEGI"].Rows.Cast<DataRow>(), r => r["NESNEKODU"].ToString() == "TEST_DIL_11" && Convert.ToInt32(r["TIP"]) == 11);
        }
    }
}
