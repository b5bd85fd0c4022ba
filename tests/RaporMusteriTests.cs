/*
 * Calls the report, customer and firm-introduction services over HTTP channels against the hosts
 * the shared fixture opens, after writing the rows the reports should count straight into KURUM1
 * through VtIslem. The checks pin the shape of each reply, table and column names included, as
 * well as its counts, so a renamed table or column fails here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Oracle.DataAccess.Client;
using ValleLio.Lib.CInterface;
using ValleLio.Lib.CLib;
using ValleLio.WS.Vt;
using Xunit;

namespace ValleLio.WS.Tests
{
    /// <summary>
    /// Joins the "Servis" collection, so xUnit builds the fixture once for every class in it and
    /// runs those classes one at a time, never in parallel.
    /// </summary>
    [Collection("Servis")]
    public class RaporMusteriTests
    {
        [Fact]
        public void KullaniciLog_OzetVeHareket()
        {
            // Entries of the seeded ADMIN (ID 1) in two other-module tables, in a date range of this test's own.
            DateTime gun1 = new DateTime(2037, 3, 10), gun2 = new DateTime(2037, 3, 12);
            foreach (var tablo in new[] { "MUH_FIS_DETAY", "BRD_PUANTAJ" })
            {
                // The cleared window is five days wider than the seeded days on each side and so
                // covers the whole report range, which keeps the counts exact on a rerun.
                VtIslem.ExecuteNonQuery($"DELETE FROM {tablo} WHERE ILKKAYITTARIHI BETWEEN :BSL AND :BTS",
                    new List<OracleParameter> { new OracleParameter("BSL", gun1.AddDays(-5)), new OracleParameter("BTS", gun2.AddDays(5)) }, ServisFixture.Kurum);
            }
            // Three MUH_FIS_DETAY rows (two on gun1, one on gun2) and one BRD_PUANTAJ row on gun2,
            // all by user 1, give the totals 3 and 1 and the per-day counts below.
            foreach (var (tablo, id, gun) in new[] { ("MUH_FIS_DETAY", 9701, gun1), ("MUH_FIS_DETAY", 9702, gun1), ("MUH_FIS_DETAY", 9703, gun2), ("BRD_PUANTAJ", 9704, gun2) })
            {
                VtIslem.ExecuteNonQuery($"INSERT INTO {tablo} (ID, ILKKAYITKULLANICIID, ILKKAYITTARIHI) VALUES (:ID, 1, :TARIH)",
                    new List<OracleParameter> { new OracleParameter("ID", id), new OracleParameter("TARIH", gun) }, ServisFixture.Kurum);
            }
            var sv = ServisFixture.Kanal<ISrvRaporSV>("SrvRaporSV");
            var rapor = new RaporCL { BslTarih = gun1.AddDays(-1), BtsTarih = gun2.AddDays(1), KullaniciID = 1 };

            var ozet = sv.KullaniciLog(new RaporType { Istek = ServisFixture.Istek(), Rapor = rapor });
            Assert.Equal("DATA", ozet.DataSetName);
            Assert.Equal(0, ozet.Tables["KULLANICILAR"].Rows.Count); // the login log is the maker's (YONETICI): empty
            var kayit = Assert.Single(ozet.Tables["KULLANICIKAYITHAREKET"].Rows.Cast<DataRow>());
            Assert.Equal("ADMIN", kayit["ADI"]);
            Assert.Equal(3L, Convert.ToInt64(kayit["BILANCO"]));
            Assert.Equal(1L, Convert.ToInt64(kayit["PUANTAJ"]));
            // TOPLAM is 3 + 1 and is compared as a boxed int with no conversion, so the column
            // must come back as Int32, unlike BILANCO and PUANTAJ.
            Assert.Equal(4, kayit["TOPLAM"]);

            var hareket = sv.KullaniciLogHareket(new RaporType { Istek = ServisFixture.Istek(), Rapor = rapor });
            Assert.Equal(0, hareket.Tables["GIRISHAREKET"].Rows.Count);
            // Sorting by TARIH makes the check independent of the row order the service returns;
            // gun1 has no BRD_PUANTAJ row, hence its 0.
            var gunler = hareket.Tables["KAYITHAREKET"].Rows.Cast<DataRow>().OrderBy(r => (DateTime)r["TARIH"]).ToList();
            Assert.Equal(new[] { gun1, gun2 }, gunler.Select(r => ((DateTime)r["TARIH"]).Date));
            Assert.Equal(new[] { 2L, 1L }, gunler.Select(r => Convert.ToInt64(r["BILANCO"])));
            Assert.Equal(new[] { 0L, 1L }, gunler.Select(r => Convert.ToInt64(r["PUANTAJ"])));
        }

        [Fact]
        public void MusteriHesap_BilinmeyenKurumBos()
        {
            // KURUM1 is no customer in YONETICI (no licence rows): no instalments and no payment number.
            var sv = ServisFixture.Kanal<ISrvMusteriSV>("SrvMusteriSV");
            var hareket = sv.MusteriHesapHareketleri(new MusteriType { Istek = ServisFixture.Istek() });
            Assert.Equal("MUSTERIHESAPHAREKETLERI", hareket.TableName);
            Assert.Equal(new[] { "VADETARIHI", "TOPLAM", "TAHSILATTURU" }, hareket.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(0, hareket.Rows.Count);
            Assert.Equal("", sv.OdemeNumarasiUret(new MusteriType { Istek = ServisFixture.Istek(), MusteriListesi = ServisFixture.Kurum }));
            Assert.Equal("", sv.OdemeNumarasiUret(new MusteriType { Istek = ServisFixture.Istek(), MusteriListesi = new List<string> { ServisFixture.Kurum, "DEMO" } }));
        }

        [Fact]
        public void OfisYonetimiMesaj_VadesiGecmisYok()
        {
            var sv = ServisFixture.Kanal<IPrmFirmaTanitimiSV>("PrmFirmaTanitimiSV");
            Assert.Equal("", sv.OfisYonetimiMesajKontrol(new PrmFirmaTanitimiType { Istek = ServisFixture.Istek() }));
        }
    }
}
