/*
 * Tests the VAT-rate service against the institution's MUH_TANITIM_KDVORANI table after YONETICI's
 * master rates are copied into it. YoneticidenAktar rewrites master codes 91801-91809 with three
 * rates and runs the transfer. The first test then saves, reads, walks and deletes rates and
 * compares the active list. The second shows the transfer replacing a rate saved locally
 * beforehand, and that the first and last rates have no neighbour.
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
    public class KdvOraniTests
    {
        static IPrmKdvOraniTanitimiSV Kdv => ServisFixture.Kanal<IPrmKdvOraniTanitimiSV>("PrmKdvOraniTanitimiSV");

        /// <summary>
        /// Each call builds a fresh request holding one rate record; the defaults, code 0, rate 0
        /// and active 1, serve calls that need no particular record.
        /// </summary>
        static PrmKdvOraniTanitimiType K(long kodu = 0, decimal oran = 0, int aktif = 1, string aciklama = null) =>
            new() { Istek = ServisFixture.Istek(), KdvOraniTanitimi = new KdvOraniTanitimiCL { Kodu = kodu, KdvOrani = oran, Aktif = aktif, Aciklama191 = aciklama } };

        /// <summary>
        /// Reads KODU as a long whatever numeric type the column holds, so lists from different
        /// sources compare element by element.
        /// </summary>
        static long[] Kodlar(DataTable t) => t.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["KODU"])).ToArray();

        /// <summary>YONETICI's master rates 91801-91803, copied into the institution: afterwards it holds exactly the master list.</summary>
        static void YoneticidenAktar()
        {
            // Clearing up to 91809 also drops any master rows for the codes the tests save
            // locally, 91804 and 91809.
            Sql("DELETE FROM MUH_TANITIM_KDVORANI WHERE KODU BETWEEN 91801 AND 91809", "YONETICI");
            foreach (var (kodu, oran) in new[] { (91801, 1), (91802, 10), (91803, 20) })
                Ekle("MUH_TANITIM_KDVORANI", "KODU, KDVORANI, AKTIF, ACIKLAMA191", $"{kodu}, {oran}, 1, '191 {kodu}'", "YONETICI");
            Assert.True(Kdv.YoneticiKdvOranlariAktar(K()));
        }

        [Fact]
        public void KdvOrani_AktarKaydetOkuGezSil()
        {
            YoneticidenAktar();
            var liste = Kdv.Liste(K());
            Assert.Equal("MUH_TANITIM_KDVORANI", liste.TableName);
            // After the transfer, the institution's list equals YONETICI's whole list in code
            // order, not just the three seeded rates.
            Assert.Equal(Kodlar(Tablo("SELECT KODU FROM MUH_TANITIM_KDVORANI ORDER BY KODU", "YONETICI")), Kodlar(liste));
            var ilk = Kdv.KayitOku(K(91801)).KdvOraniTanitimi;
            Assert.Equal((true, 1m, 1, "191 91801"), (ilk.KayitVar, ilk.KdvOrani, ilk.Aktif, ilk.Aciklama191));

            Assert.True(Kdv.KayitYaz(K(91804, 5, 0)));
            // Saving an existing code updates that row in place, keeping its Id, as the next check
            // shows.
            Assert.True(Kdv.KayitYaz(K(91801, 2, 1, "191 YENI")));
            var guncel = Kdv.KayitOku(K(91801)).KdvOraniTanitimi;
            Assert.Equal((ilk.Id, 2m, "191 YENI"), (guncel.Id, guncel.KdvOrani, guncel.Aciklama191));
            var yeni = Kdv.KayitOku(K(91804)).KdvOraniTanitimi;
            Assert.Equal((true, 5m, 0), (yeni.KayitVar, yeni.KdvOrani, yeni.Aktif));

            liste = Kdv.Liste(K());
            Assert.Equal(Kodlar(liste).First(), Kdv.IlkKayit(K()).KdvOraniTanitimi.Kodu);
            Assert.Equal(Kodlar(liste).Last(), Kdv.SonKayit(K()).KdvOraniTanitimi.Kodu);
            // Next and previous go by code: 91801 leads to 91802, and 91804 back to 91803.
            Assert.Equal(91802, Kdv.SonrakiKayit(K(91801)).KdvOraniTanitimi.Kodu);
            Assert.Equal(91803, Kdv.OncekiKayit(K(91804)).KdvOraniTanitimi.Kodu);

            // The chart's VAT list holds the active rates only.
            var aktif = ServisFixture.Kanal<IPrmHesapPlaniTanitimiSV>("PrmHesapPlaniTanitimiSV").KdvOraniListesi(K());
            Assert.Equal("MUH_TANITIM_KDVORANI", aktif.TableName);
            // 91804 was saved with Aktif 0, so it is the only code missing from the active list.
            Assert.Equal(Kodlar(liste).Where(k => k != 91804), Kodlar(aktif));

            // Kayit_Sil reports KayitVar true for the removed row; afterwards the code reads as
            // absent and the list is one row shorter.
            Assert.True(Kdv.Kayit_Sil(K(91804)).KdvOraniTanitimi.KayitVar);
            Assert.False(Kdv.KayitOku(K(91804)).KdvOraniTanitimi.KayitVar);
            Assert.Equal(liste.Rows.Count - 1, Kdv.Liste(K()).Rows.Count);
        }

        [Fact]
        public void KdvOrani_AktarimYerelOranlariYeniler_UclardaKayitYok()
        {
            // A local rate that the master list lacks, saved before the transfer runs.
            Assert.True(Kdv.KayitYaz(K(91809, 7)));
            YoneticidenAktar();
            // The institution's own rates give way to the master list, each code once.
            Assert.False(Kdv.KayitOku(K(91809)).KdvOraniTanitimi.KayitVar);
            Assert.Equal(1, Sayi("SELECT COUNT(*) FROM MUH_TANITIM_KDVORANI WHERE KODU = 91802"));
            // Previous of the first rate and next of the last return a record with KayitVar false
            // rather than a fault.
            Assert.False(Kdv.OncekiKayit(K(Kdv.IlkKayit(K()).KdvOraniTanitimi.Kodu)).KdvOraniTanitimi.KayitVar);
            Assert.False(Kdv.SonrakiKayit(K(Kdv.SonKayit(K()).KdvOraniTanitimi.Kodu)).KdvOraniTanitimi.KayitVar);
        }
    }
}
