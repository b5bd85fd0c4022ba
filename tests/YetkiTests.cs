/*
 * Drives the role, user-firm right, year data transfer and mobile right services end to end for
 * KURUM1, seeding rows through TestVeri only when they are absent so that reruns start from the
 * same data. Role and user ids are read or reset at the start of each test, and the expected
 * values trace back to those seeds.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValleLio.Lib.CInterface;
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;
using Xunit;
using static ValleLio.WS.Tests.TestVeri;

namespace ValleLio.WS.Tests
{
    [Collection("Servis")]
    public class YetkiTests
    {
        /// <summary>
        /// User 1 of KURUM1; the fixture's counter makes each request's SistemTarih differ from the
        /// last.
        /// </summary>
        static ServisIstek Istek() => ServisFixture.Istek();
        /// <summary>
        /// Deleted rows are skipped because reading their fields throws.
        /// </summary>
        static IEnumerable<DataRow> Satirlar(DataTable dt) => dt.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted);

        [Fact]
        public void Rol_YazListeOkuSecimSil()
        {
            var s = ServisFixture.Kanal<ISrvRolSV>("SrvRolSV");
            long max = Sayi("SELECT NVL(MAX(ID),0) FROM SERVISGRUPAD");
            int a = s.RolYetkiYaz(new RolYetkileriDegisiklikGType { Istek = Istek(), Rol = new RolCL { Ad = "ROL8A", Aciklama = "Rol A" }, Sql = "", DataYetki = Yetkiler((3, DataAktarFormu, 1, 0)) });
            // A new role gets SERVISGRUPAD's MAX(ID) + 1 and the next one a further 1, which holds
            // only while nothing else adds roles meanwhile.
            Assert.Equal(max + 1, a);
            int b = s.RolYetkiYaz(new RolYetkileriDegisiklikGType { Istek = Istek(), Rol = new RolCL { Ad = "ROL8B" }, Sql = "", DataYetki = Yetkiler() });
            Assert.Equal(a + 1, b);

            Assert.Contains(s.Roller(Istek()), r => r.Id == a && r.Ad == "ROL8A" && r.Aciklama == "Rol A");
            var oku = s.RolGetir(new RolYetkilerimGType { Istek = Istek(), RolBilgisi = new RolCL { Id = a } });
            Assert.Equal("ROL8A", oku.Rol.Ad);
            var yetki = Assert.Single(oku.RolYetki);
            // The one stored right comes back with the role as GrupId, type 3, the object id, read
            // right 1 as a short? and the name that DataAktarFullAd builds.
            Assert.Equal((a, 3, DataAktarFormu, (short?)1, DataAktarFullAd), (yetki.GrupId, yetki.TurId, yetki.YetkiId, yetki.Yetki, yetki.FullAd));

            // Other roles can be chosen, the role itself cannot; no module is licensed, so no menu object is offered.
            var secim = s.YetkiSecimListesi(new RolYetkiSecGType { Istek = Istek(), RolId = a });
            Assert.Contains(secim, x => x.Id == b && x.TurId == 6 && x.Ad == "ROL8B");
            Assert.DoesNotContain(secim, x => x.Id == a && x.TurId == 6);
            // Every entry is of type 6, the type under which the other role appears.
            Assert.All(secim, x => Assert.Equal(6, x.TurId));

            s.YetkiSil(new RolYetkilerimGType { Istek = Istek(), RolBilgisi = new RolCL { Id = a } });
            s.YetkiSil(new RolYetkilerimGType { Istek = Istek(), RolBilgisi = new RolCL { Id = b } });
            Assert.DoesNotContain(s.Roller(Istek()), r => r.Id == a || r.Id == b);
            // Deleting the role also removes its rights rows.
            Assert.Equal(0, Sayi($"SELECT COUNT(*) FROM SERVISGRUPYETKILERI WHERE GRUPID = {a}"));
        }

        [Fact]
        public void KullaniciFirmaYetki_YazOkuListeler()
        {
            // The full firm-list right is set here so that the list can report it and the write
            // below can clear it.
            Kullanici(112, ek: "FIRMALISTESITAMYETKI = 1");
            // Two firms with MUHASEBEBEYANSEKLI 1 and 2, whose names must read BİLANÇO and İŞLETME
            // in FirmaOku.
            foreach (var (id, beyan) in new[] { (91201, 1), (91202, 2) })
                if (Sayi($"SELECT COUNT(*) FROM MUH_TANITIM_FIRMA WHERE ID = {id}") == 0)
                    Sql($"INSERT INTO MUH_TANITIM_FIRMA (ID, KODU, UNVANI, MUHASEBEBEYANSEKLI, IPTAL) VALUES ({id}, {id}, 'Firma {id}', {beyan}, 0)");
            var s = ServisFixture.Kanal<IKullaniciDigerYetkiSV>("IsKullaniciDigerYetkiSV");
            // Each call targets user 112 with Tip 1; liste carries the firm rights to write.
            KullaniciDigerYetkiType Tip(List<KullaniciDigerYetkiCL> liste = null) => new() { Istek = Istek(), DigerYetki = new KullaniciDigerYetkiCL { Tip = 1, KullaniciID = 112 }, KullaniciListe = liste };

            var kullanicilar = s.KullanicilariOku(Tip());
            Assert.Equal("KULLANICI", kullanicilar.TableName);
            Assert.Equal("1", Assert.Single(Satirlar(kullanicilar), r => r["KODU"].ToString() == "U112")["FIRMALISTESITAMYETKI"].ToString());
            Assert.DoesNotContain(Satirlar(kullanicilar), r => r["KODU"].ToString() == "ADMIN");
            var firmalar = s.FirmaOku(Tip());
            Assert.Equal("FIRMA", firmalar.TableName);
            Assert.Contains(Satirlar(firmalar), r => r["ID"].ToString() == "91201" && r["MUHASEBEBEYANSEKLIADI"].ToString() == "BİLANÇO");
            Assert.Contains(Satirlar(firmalar), r => r["ID"].ToString() == "91202" && r["MUHASEBEBEYANSEKLIADI"].ToString() == "İŞLETME");

            // Firm 91201 is granted and 91202 is written with 0; reading back returns only 91201,
            // and the write also clears FIRMALISTESITAMYETKI.
            Assert.True(s.KulFirmaYetkiYaz(Tip(new List<KullaniciDigerYetkiCL> { new() { FirmaID = 91201, Yetki = 1 }, new() { FirmaID = 91202, Yetki = 0 } })));
            var yetki = s.KulFirmaYetkiOku(Tip());
            Assert.Equal("YETKI", yetki.TableName);
            Assert.Equal("91201", Assert.Single(Satirlar(yetki))["FIRMAID"].ToString());
            Assert.Equal(0, Sayi("SELECT FIRMALISTESITAMYETKI FROM SERVISKULLANICI WHERE ID = 112"));
        }

        [Fact]
        public void DataAktar_YilVerisiTabloTablo()
        {
            // Rows tagged with this year are the only data of that year that the transfer checks
            // expect.
            const int yil = 1913;
            if (Sayi("SELECT COUNT(*) FROM MUH_TANITIM_PLAN WHERE ID = 91301") == 0)
                Sql($"INSERT INTO MUH_TANITIM_PLAN (ID, FIRMAID, ISLEMYILI, HESAPKODU, ADI) VALUES (91301, 91201, {yil}, '100.13', 'Kasa 13')");
            // A statement header of the year with no detail rows: no detail is transferred for it.
            if (Sayi("SELECT COUNT(*) FROM MUH_EXTRE_BASLIK WHERE ID = 91301") == 0)
                Sql($"INSERT INTO MUH_EXTRE_BASLIK (ID, ISLEMYILI) VALUES (91301, {yil})");
            var s = ServisFixture.Kanal<IKullaniciDigerYetkiSV>("IsKullaniciDigerYetkiSV");
            // User 1 unless given; tablo names the single table that TabloAktar returns.
            KullaniciDigerYetkiType Tip(long kullanici = 1, string tablo = null) => new() { Istek = ServisFixture.Istek(kullanici), DigerYetki = new KullaniciDigerYetkiCL { IslemYili = yil, TabloAdi = tablo } };

            var ds = s.DataAktar(Tip());
            Assert.Equal("91301", Assert.Single(ds.Tables["MUH_TANITIM_PLAN"].Rows.Cast<DataRow>())["ID"].ToString());
            // Tables starting with SERVIS are never part of the transfer, and a table with no rows
            // for the year is left out.
            Assert.DoesNotContain(ds.Tables.Cast<DataTable>(), t => t.TableName.StartsWith("SERVIS") || t.TableName == "MUH_EXTRE_DETAY");
            // User 2 gets a DataSet without any tables.
            Assert.Empty(s.DataAktar(Tip(kullanici: 2)).Tables);

            var isimler = s.TabloIsimleriAktar(Tip());
            Assert.Equal("TUMTABLOLAR", isimler.TableName);
            // GELENSATIRSAYISI holds a boxed long and counts the rows the year gives for each
            // table.
            Assert.Equal(1L, Satirlar(isimler).Single(r => r["TABLE_NAME"].ToString() == "MUH_TANITIM_PLAN")["GELENSATIRSAYISI"]);
            // Tables with nothing to transfer are gone from the list, not left in it as deleted rows.
            Assert.All(isimler.Rows.Cast<DataRow>(), r => Assert.True((long)r["GELENSATIRSAYISI"] > 0));
            Assert.DoesNotContain(isimler.Rows.Cast<DataRow>(), r => r["TABLE_NAME"].ToString() == "MUH_EXTRE_DETAY");

            var tablo = s.TabloAktar(Tip(tablo: "MUH_TANITIM_PLAN"));
            Assert.Equal(("MUH_TANITIM_PLAN", "100.13"), (tablo.TableName, Assert.Single(tablo.Rows.Cast<DataRow>())["HESAPKODU"]));
            // A name carrying anything beyond a table name, here an appended statement, gets null
            // instead of a table.
            Assert.Null(s.TabloAktar(Tip(tablo: "MUH_TANITIM_PLAN;DELETE")));
            // An empty table, not null, comes back for a known table with no rows of the year.
            Assert.Empty(s.TabloAktar(Tip(tablo: "MUH_EXTRE_DETAY")).Rows);
        }

        [Fact]
        public void MobilYetki_KaydetYukleOku()
        {
            Kullanici(114);
            // Both mobile tables are cleared for user 114 so that the first save creates its
            // mobile record afresh.
            Sql("DELETE FROM SERVISKULLANICIMOBILYETKI WHERE SERVISKULLANICIID = 114");
            Sql("DELETE FROM SERVISKULLANICIMOBIL WHERE SERVISKULLANICIID = 114");
            var s = ServisFixture.Kanal<ISrvKullaniciMobilYetkiSV>("SrvKullaniciMobilYetkiSV");
            var kayit = s.Kayit(new ServisKullaniciMobilYetkiType
            {
                ServisKontrol = Istek(),
                MobKullaniciClib = new KullaniciMobilCL { ServisKullaniciId = 114 },
                MobMenuListCLib = new List<KullaniciMobilMenuCL> { new() { MenuId = 1401, ModulId = 1, ModulTipi = 1, MenuSira = 1, MenuAdi = "Menu 1401", MenuPageAdi = "Sayfa1401", MenuTipi = 1 } },
                MobYetkiListCLib = new List<KullaniciMobilYetkiCL> { new() { ServisKullaniciId = 114, MobMenuId = 1401, Durum = 1, Yetki = 1 } }
            });
            // IslemSonuc false is the success case here, with IslemSonucAciklama shown as the
            // message if it is true.
            Assert.False(kayit.IslemSonuc, kayit.IslemSonucAciklama);
            Assert.True(kayit.MobKullaniciClib.Id > 0);

            // SabitYukleme must flag user 114 as mobile and hold menu 1401 under the name that was
            // saved.
            var sabit = s.SabitYukleme(new ServisKullaniciMobilYetkiType { ServisKontrol = Istek() }).Data;
            Assert.Equal("1", Satirlar(sabit.Tables["SERVISKULLANICI"]).Single(r => r["ID"].ToString() == "114")["MOBIL"].ToString());
            Assert.Equal("Menu 1401", Satirlar(sabit.Tables["SERVISKULLANICIMOBILMENU"]).Single(r => r["MENUID"].ToString() == "1401")["MENUADI"]);

            var oku = s.KullaniciKayitOku(new ServisKullaniciMobilYetkiType { ServisKontrol = Istek(), KullaniciId = 114 });
            Assert.Equal(kayit.MobKullaniciClib.Id, oku.MobKullaniciClib.Id);
            var yetki = Assert.Single(oku.Data.Tables["SERVISKULLANICIMOBILYETKI"].Rows.Cast<DataRow>());
            Assert.Equal(("1401", "1"), (yetki["MOBMENUID"].ToString(), yetki["YETKI"].ToString()));

            // A save that fails on its last write (a right on a menu that does not exist) leaves the rename and the change undone.
            var bozuk = s.Kayit(new ServisKullaniciMobilYetkiType
            {
                ServisKontrol = Istek(),
                MobKullaniciClib = kayit.MobKullaniciClib,
                MobMenuListCLib = new List<KullaniciMobilMenuCL> { new() { MenuId = 1401, ModulId = 1, ModulTipi = 1, MenuSira = 1, MenuAdi = "Menu 1401 yeni", MenuPageAdi = "Sayfa1401", MenuTipi = 1 } },
                MobYetkiListCLib = new List<KullaniciMobilYetkiCL> { new() { ServisKullaniciId = 114, MobMenuId = 1401, Durum = 1, Yetki = 0 }, new() { ServisKullaniciId = 114, MobMenuId = 14999, Durum = 1, Yetki = 1 } }
            });
            // true marks the failed save; the checks below expect the menu name and the 1401 right
            // as the first save left them, so the whole save rolls back together.
            Assert.True(bozuk.IslemSonuc);
            Assert.Equal("Menu 1401", Metin("SELECT MENUADI FROM SERVISKULLANICIMOBILMENU WHERE MENUID = 1401"));
            Assert.Equal(1, Sayi("SELECT YETKI FROM SERVISKULLANICIMOBILYETKI WHERE SERVISKULLANICIID = 114 AND MOBMENUID = 1401"));
        }
    }
}
