/*
 * Tests the company-definition service against rows seeded straight into the database. The first
 * test covers saving, reading, record navigation, the active, full, declaration-type and
 * current-account lists, and cancelling. The second checks that a company with dependent rows in
 * any of six tables is not cancelled, and how the chart and ledger flags are read. The third
 * checks that a user without full rights sees only companies granted in KUL_DIGER_YETKI. The tests
 * share fixed ids in the 915xx range, and each cleans up its own rows before inserting.
 */
using System;
using System.Data;
using System.Linq;
using ValleLio.Lib.CInterface;
using ValleLio.Lib.CLib;
using Xunit;
using static ValleLio.WS.Tests.TestVeri;

namespace ValleLio.WS.Tests
{
    [Collection("Servis")]
    public class FirmaTanitimiTests
    {
        static IPrmFirmaTanitimiSV Servis => ServisFixture.Kanal<IPrmFirmaTanitimiSV>("PrmFirmaTanitimiSV");

        static PrmFirmaTanitimiType Istek(FirmaTanitimiCL firma, long kullanici = 1) => new() { Istek = ServisFixture.Istek(kullanici), FirmaTanitimi = firma };

        /// <summary>
        /// Deletes by ID or KODU because both carry the same number, so a leftover row with either
        /// value cannot clash. Then it inserts an active company (iptal 0) or a cancelled one
        /// (iptal 1) with declaration type 1 and currency TL.
        /// </summary>
        static void FirmaEkle(long id, int iptal)
        {
            Sql($"DELETE FROM MUH_TANITIM_FIRMA WHERE ID = {id} OR KODU = {id}");
            Sql($@"INSERT INTO MUH_TANITIM_FIRMA (ID, KODU, ADI, UNVANI, MUHASEBEBEYANSEKLI, IPTAL, PARACINSI)
                   VALUES ({id}, {id}, 'FIRMA {id}', 'UNVAN {id}', 1, {iptal}, 'TL')");
        }

        /// <summary>
        /// Returns null when the id is absent, which the Assert.Null checks rely on, and throws if
        /// the id appears twice.
        /// </summary>
        static DataRow Satir(DataTable t, long id) => t.Rows.Cast<DataRow>().SingleOrDefault(r => Convert.ToInt64(r["ID"]) == id);

        [Fact]
        public void Firma_KaydetOkuGezListeSil()
        {
            // Company 91501 is active and 91502 is cancelled, so the lists below can tell the two
            // apart.
            FirmaEkle(91501, 0);
            FirmaEkle(91502, 1);
            Sql("DELETE FROM CARI_KART WHERE FIRMAID = 91501");
            Sql("INSERT INTO CARI_KART (ID, FIRMAID, KODU, UNVANI) VALUES (91511, 91501, 'C91511', 'CARI 91511')");
            long adet = Sayi("SELECT COUNT(*) FROM MUH_TANITIM_FIRMA");

            // A new company: the licensed company count (YONETICI.MUSTERI) is 0, so it is refused.
            var sonuc = Servis.KayitYaz(Istek(new() { KayitVar = false, Adi = "YENI 91500", Unvani = "YENI 91500" }));
            Assert.Contains("Maximum Firma", sonuc);
            Assert.Equal(adet, Sayi("SELECT COUNT(*) FROM MUH_TANITIM_FIRMA"));

            // An existing one is updated.
            var firma = new FirmaTanitimiCL { KayitVar = true, Id = 91501, Kodu = 91501, Adi = "FIRMA 91501 YENI", Unvani = "UNVAN 91501", MuhasebeBeyanSekli = 1, ParaCinsi = "TL", VergiNo = "1234567890" };
            // An empty string is the success result of KayitYaz.
            Assert.Equal("", Servis.KayitYaz(Istek(firma)));

            var okunan = Servis.KayitOku(Istek(new() { Id = 91501, IslemYili = 2024, Kodu = 91501 })).FirmaTanitimi;
            Assert.True(okunan.KayitVar);
            Assert.Equal(91501, okunan.Id);
            Assert.Equal("FIRMA 91501 YENI", okunan.Adi);
            Assert.Equal("1234567890", okunan.VergiNo);
            // 91501 has no chart-of-accounts rows, so this flag is false.
            Assert.False(okunan.HesapPlanindaKayitVar);

            // Navigation by code moves between 91501 and 91502 even though 91502 is cancelled.
            // This assumes no other company code lies between them.
            Assert.Equal(91502, Servis.SonrakiKayit(Istek(new() { Kodu = 91501 })).FirmaTanitimi.Kodu);
            Assert.Equal(91501, Servis.OncekiKayit(Istek(new() { Kodu = 91502 })).FirmaTanitimi.Kodu);
            // First and last are compared with MIN and MAX over the whole table, so rows outside
            // this test are included.
            Assert.Equal(Sayi("SELECT MIN(KODU) FROM MUH_TANITIM_FIRMA"), Servis.IlkKayit(Istek(new FirmaTanitimiCL())).FirmaTanitimi.Kodu);
            Assert.Equal(Sayi("SELECT MAX(KODU) FROM MUH_TANITIM_FIRMA"), Servis.SonKayit(Istek(new FirmaTanitimiCL())).FirmaTanitimi.Kodu);

            // With full rights the active list holds 91501, the requested selection is echoed in
            // SECILIFIRMAID, and the cancelled 91502 is left out.
            var aktif = Servis.AktifListe(Istek(new() { SeciliFirmaID = 91501, FirmaListesindeTamYetkili = 1 }));
            Assert.Equal("FIRMALISTESI", aktif.TableName);
            Assert.Equal(91501L, Convert.ToInt64(Satir(aktif, 91501)["SECILIFIRMAID"]));
            Assert.Null(Satir(aktif, 91502));

            var tum = Servis.TumListe(Istek(new() { SeciliFirmaID = 91501, FirmaListesindeTamYetkili = 1 }));
            Assert.Equal("FIRMALISTESI", tum.TableName);
            // The full list does include the cancelled company, and it names declaration type 1 as
            // BİLANÇO.
            Assert.Equal("BİLANÇO", Satir(tum, 91502)["MUHASEBEBEYANSEKLIADI"]);

            // Lists the type-1 companies stamped with the requested year; the cancelled 91502 is
            // absent.
            var beyan = Servis.MuhasebeBeyanSekliListe(Istek(new() { MuhasebeBeyanSekli = 1, IslemYili = 2024 }));
            Assert.Equal("MUH_TANITIM_FIRMA", beyan.TableName);
            Assert.Equal(2024, Convert.ToInt32(Satir(beyan, 91501)["ISLEMYILI"]));
            Assert.Null(Satir(beyan, 91502));

            var cari = Servis.FirmaCariListesi(Istek(new() { MuhasebeciFirmaID = 91501 }));
            Assert.Equal("CARIKART", cari.TableName);
            // Returns the single current-account card inserted for 91501 above.
            Assert.Equal("C91511", Assert.Single(cari.Rows.Cast<DataRow>())["KODU"]);

            // KayitIptal reports success, and afterwards a read by code finds no record.
            Assert.True(Servis.KayitIptal(Istek(new() { Id = 91502 })));
            Assert.False(Servis.KayitOku(Istek(new() { Kodu = 91502 })).FirmaTanitimi.KayitVar);
        }

        [Fact]
        public void Firma_KullanilanFirmaSilinmez()
        {
            // A company with a chart of accounts, staff or cards of other modules is not deleted.
            foreach (var (id, tablo) in new[] { (91521L, "MUH_TANITIM_PLAN"), (91522L, "PER_PERSONEL_TANITIMI"), (91523L, "CARI_KART"), (91524L, "STOK_KART"), (91525L, "KASA_KART"), (91526L, "BANKA_KART") })
            {
                // Each id is used as both company and dependent-row key. The chart table needs a
                // year and account code, so it goes through Ekle, while the other tables take only
                // ID and FIRMAID.
                FirmaEkle(id, 0);
                Sql($"DELETE FROM {tablo} WHERE FIRMAID = {id}");
                if (tablo == "MUH_TANITIM_PLAN")
                    Ekle(tablo, "FIRMAID, ISLEMYILI, HESAPKODU", $"{id}, 2024, '1000000000000000000'");
                else
                    Sql($"INSERT INTO {tablo} (ID, FIRMAID) VALUES ({id}, {id})");
                // The table name is the assertion message, so a failure shows which dependency let
                // the cancel through; 376 then confirms the row is still there.
                Assert.False(Servis.KayitIptal(Istek(new() { Id = id })), tablo);
                Assert.Equal(1, Sayi($"SELECT COUNT(*) FROM MUH_TANITIM_FIRMA WHERE ID = {id}"));
            }
            // The flags of the company read follow its chart and ledger: HesapPlanindaKayitVar / FisBasliktaKayitVar,
            // whether it is read by code alone or reached from another company.
            Sql("DELETE FROM MUH_FIS_BASLIK WHERE FIRMAID = 91521");
            // After the loop, 91521 has a 2024 chart row; this ledger header makes both flags true
            // for that year.
            Sql("INSERT INTO MUH_FIS_BASLIK (ID, FIRMAID, ISLEMYILI) VALUES (91521, 91521, 2024)");
            var okunan = Servis.KayitOku(Istek(new() { IslemYili = 2024, Kodu = 91521 })).FirmaTanitimi;
            Assert.True(okunan.HesapPlanindaKayitVar);
            Assert.True(okunan.FisBasliktaKayitVar);
            // The flags belong to the record reached, 91522, which has neither chart nor ledger
            // rows, not to the starting company.
            var sonraki = Servis.SonrakiKayit(Istek(new() { Id = 91521, IslemYili = 2024, Kodu = 91521 })).FirmaTanitimi;
            Assert.Equal((91522L, false, false), (sonraki.Id, sonraki.HesapPlanindaKayitVar, sonraki.FisBasliktaKayitVar));
            // The chart row is for 2024, so reading with year 2023 gives false.
            Assert.False(Servis.KayitOku(Istek(new() { Id = 91521, IslemYili = 2023, Kodu = 91521 })).FirmaTanitimi.HesapPlanindaKayitVar);
            // ...and a year with ledger slips keeps its chart.
            Assert.False(Servis.HesapPlani_KayitIptal(Istek(new() { Id = 91521, IslemYili = 2024, Kodu = 91521 })));
            // The chart row count stays at 1 after the refused cancel.
            Assert.Equal(1, Sayi("SELECT COUNT(*) FROM MUH_TANITIM_PLAN WHERE FIRMAID = 91521"));
        }

        [Fact]
        public void Firma_ListedeYalnizYetkiliFirmalar()
        {
            // Without full rights a user sees the companies of its KUL_DIGER_YETKI rows only (users 91531 and 91532).
            FirmaEkle(91531, 0);
            FirmaEkle(91532, 0);
            // User 91532 gets no rows at all; user 91531 gets one TIP 1 grant for company 91531.
            Sql("DELETE FROM KUL_DIGER_YETKI WHERE KULLANICIID IN (91531, 91532)");
            Ekle("KUL_DIGER_YETKI", "TIP, KULLANICIID, FIRMAID", "1, 91531, 91531");
            var liste = new FirmaTanitimiCL { FirmaListesindeTamYetkili = 0 };
            // Both lists hold exactly company 91531, although 91532 is also active.
            Assert.Equal(new object[] { 91531L }, Servis.AktifListe(Istek(liste, 91531)).Rows.Cast<DataRow>().Select(r => (object)Convert.ToInt64(r["ID"])));
            Assert.Equal(new object[] { 91531L }, Servis.TumListe(Istek(liste, 91531)).Rows.Cast<DataRow>().Select(r => (object)Convert.ToInt64(r["ID"])));
            // A user with no company rights gets an empty active list and no full list.
            Assert.Empty(Servis.AktifListe(Istek(liste, 91532)).Rows);
            Assert.Null(Servis.TumListe(Istek(liste, 91532)));
        }
    }
}
