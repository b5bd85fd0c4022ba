/*
 * Drives the account-chart and company services end to end, seeding rows with TestVeri's Sql and
 * Ekle and reading results back with Sayi and Tablo. Each test first clears its own company IDs
 * with Temizle, so a run does not depend on what earlier runs left. The tests cover several paths.
 * A chart can be copied from another company-year, or from YONETICI's type 916 standard chart with
 * its 7/A and 7/B cost choices. Single records are saved, read, walked, listed and deleted. Codes
 * are split and joined. The services refuse to duplicate a code or to delete an account in use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValleLio.Lib.CInterface;
using ValleLio.Lib.CLib;
using ValleLio.WS.CIslem;
using Xunit;
using static ValleLio.WS.Tests.TestVeri;

namespace ValleLio.WS.Tests
{
    [Collection("Servis")]
    public class HesapPlaniTests
    {
        /// <summary>
        /// Account codes are 19-digit strings: a 3-digit main account followed by four 4-digit
        /// detail parts, so Mal is main 153 with detail1 1. Kolonlar names the six columns every
        /// Ekle call fills, in that order. Y is the database name passed as the last argument to
        /// reach YONETICI.
        /// </summary>
        const string Plan = "MUH_TANITIM_PLAN", Kolonlar = "FIRMAID, ISLEMYILI, HESAPKODU, ADI, ISLEMKODU, SEVIYEKODU", Y = "YONETICI",
            Kdv = "1910001000000000000", Mal = "1530001000000000000", Mal2 = "1530002000000000000", G770 = "7700000000000000000", G790 = "7900000000000000000";
        static IPrmFirmaTanitimiSV Firma => ServisFixture.Kanal<IPrmFirmaTanitimiSV>("PrmFirmaTanitimiSV");
        static IPrmHesapPlaniTanitimiSV Hesap => ServisFixture.Kanal<IPrmHesapPlaniTanitimiSV>("PrmHesapPlaniTanitimiSV");

        static PrmFirmaTanitimiType FIstek(FirmaTanitimiCL f) => new() { Istek = ServisFixture.Istek(), FirmaTanitimi = f };
        /// <summary>
        /// Every argument is optional, so each call fills only what the service method reads; a
        /// fresh ServisIstek is built each time because a reused request is refused as a replay.
        /// </summary>
        static PrmHesapPlaniTanitimiType HIstek(HesapPlaniTanitimiCL h = null, List<HesapPlaniTanitimiCL> liste = null, FirmaTanitimiCL f = null) =>
            new() { Istek = ServisFixture.Istek(), HesapTanitimi = h, HesapPlaniListe = liste, FirmaTanitimi = f };

        /// <summary>
        /// Ledger lines go first, found through the chart rows' IDs, because the subquery needs
        /// those rows still present; then the chart and the five related tables are cleared for the
        /// given companies.
        /// </summary>
        static void Temizle(params long[] firmalar)
        {
            Sql($"DELETE FROM MUH_FIS_DETAY WHERE HESAPKODUID IN (SELECT ID FROM {Plan} WHERE FIRMAID IN ({string.Join(",", firmalar)}))");
            foreach (var t in new[] { Plan, "MUH_TANITIM_KDVVIRMAN", "MUH_TANITIM_KDVBEYANNAMESI", "MUH_HESAP_TOPLAM", "MUH_FIS_BASLIK", "MUH_ISLETME_EVRAKGIRISI" })
                Sql($"DELETE FROM {t} WHERE FIRMAID IN ({string.Join(",", firmalar)})");
        }

        static long Say(long firma, int yil) => Sayi($"SELECT COUNT(*) FROM {Plan} WHERE FIRMAID = {firma} AND ISLEMYILI = {yil}");
        /// <summary>
        /// Returns the row ID of one code in a company-year; used to check links that must point at
        /// a copy's new IDs.
        /// </summary>
        static long Id(long firma, int yil, string kod) => Sayi($"SELECT ID FROM {Plan} WHERE FIRMAID = {firma} AND ISLEMYILI = {yil} AND HESAPKODU = '{kod}'");

        /// <summary>
        /// Rebuilds YONETICI's type 916 chart. It holds a VAT account in USD, a goods account
        /// linked to the VAT code with KDVHESAPKODUID 1 rather than that row's ID, and two cost
        /// accounts, 770 and 790, that only the 7/A and 7/B choices pick up.
        /// </summary>
        static void StandartPlanHazirla()
        {
            Sql($"DELETE FROM {Plan} WHERE TIP = 916", Y);
            Ekle(Plan, "TIP, " + Kolonlar + ", PARACINSI", $"916, 0, 0, '{Kdv}', 'KDV', 1, 2, 'USD'", Y);
            Ekle(Plan, "TIP, " + Kolonlar + ", KDVHESAPKODU, KDVHESAPKODUID", $"916, 0, 0, '{Mal}', 'MAL', 1, 2, '{Kdv}', 1", Y);
            Ekle(Plan, "TIP, " + Kolonlar, $"916, 0, 0, '{G770}', 'GENEL YONETIM', 0, 1", Y);
            Ekle(Plan, "TIP, " + Kolonlar, $"916, 0, 0, '{G790}', 'YANSITMA', 0, 1", Y);
        }

        [Fact]
        public void HesapPlani_FirmadanVeStandarttanOlusturSil()
        {
            Temizle(91601, 91602, 91603);
            // The VAT row's ID is kept so the goods row, both KDVVIRMAN rows and the
            // KDVBEYANNAMESI row can point at it.
            long kdv = Ekle(Plan, Kolonlar, $"91601, 2023, '{Kdv}', 'KDV', 1, 2");
            Ekle(Plan, Kolonlar + ", KDVHESAPKODU, KDVHESAPKODUID, KDVORANI", $"91601, 2023, '{Mal}', 'MAL', 1, 2, '{Kdv}', {kdv}, 18");
            // A 153 main row with ISLEMKODU 0 and SEVIYEKODU 1; with the two rows above, the
            // source holds the three accounts counted at 154.
            Ekle(Plan, Kolonlar, "91601, 2023, '1530000000000000000', 'TICARI MALLAR', 0, 1");
            // A type-2 row with an additional-VAT account, then a type-1 row without one.
            foreach (var tip in new[] { 2, 1 })
                Ekle("MUH_TANITIM_KDVVIRMAN", "FIRMAID, ISLEMYILI, DEVREDENKDVHESAPKODUID, DEVREDENYUVKDVHESAPKODUID, BEYANNAMETIPI", $"91601, 2023, {kdv}, {(tip == 2 ? kdv : 0)}, {tip}");
            Ekle("MUH_TANITIM_KDVBEYANNAMESI", "FIRMAID, ISLEMYILI, TIP, HESAPKODUID, ACIKLAMA", $"91601, 2023, 1, {kdv}, 'YUV'");

            var aktarim = new FirmaTanitimiCL { AktarilacakFirmaId = 91601, AktarilacakIslemYili = 2023, YeniFirmaId = 91602, YeniFirmaIslemYili = 2024 };
            Assert.True(Firma.FirmadanHesapPlaniolustur(FIstek(aktarim)));
            Assert.Equal(3, Say(91602, 2024));
            long yeniKdv = Id(91602, 2024, Kdv);
            // The copied goods row points at the copy's VAT row, not at the source ID kept in kdv.
            Assert.Equal(yeniKdv, Sayi($"SELECT KDVHESAPKODUID FROM {Plan} WHERE ID = {Id(91602, 2024, Mal)}"));
            // Both KDVVIRMAN rows were copied and remapped to the new VAT ID.
            Assert.Equal(2, Sayi($"SELECT COUNT(*) FROM MUH_TANITIM_KDVVIRMAN WHERE FIRMAID = 91602 AND ISLEMYILI = 2024 AND DEVREDENKDVHESAPKODUID = {yeniKdv}"));
            // Each row maps its own accounts.
            Assert.Equal((yeniKdv, 0L), (Sayi("SELECT DEVREDENYUVKDVHESAPKODUID FROM MUH_TANITIM_KDVVIRMAN WHERE FIRMAID = 91602 AND BEYANNAMETIPI = 2"),
                Sayi("SELECT DEVREDENYUVKDVHESAPKODUID FROM MUH_TANITIM_KDVVIRMAN WHERE FIRMAID = 91602 AND BEYANNAMETIPI = 1")));
            Assert.Equal(yeniKdv, Sayi("SELECT HESAPKODUID FROM MUH_TANITIM_KDVBEYANNAMESI WHERE FIRMAID = 91602 AND ISLEMYILI = 2024 AND TIP = 1 AND ACIKLAMA = 'YUV'"));

            // A code added to the source later is offered, then copied.
            Ekle(Plan, Kolonlar, $"91601, 2023, '{Mal2}', 'MAL 2', 1, 2");
            // Only Mal2, present in the source and absent in the target, is reported; its
            // ISLEMKODU 1 shows as "Muavin".
            var farkli = Hesap.FirmadanFarkliHesapKodlariniGetir(HIstek(f: aktarim));
            Assert.Equal("FARKLIHESAPKODLARI", farkli.TableName);
            var satir = Assert.Single(farkli.Rows.Cast<DataRow>());
            Assert.Equal((Mal2, "Muavin"), (satir["HESAPKODU"], satir["ISLEMADI"]));
            // Saving the offered row brings the target to four accounts, after which the
            // difference list comes back empty.
            Assert.True(Hesap.FirmadanFarkliHesapKodlariKayit(HIstek(liste: new() { new() { FirmaId = 91602, IslemYili = 2024, HesapKodu = Mal2, HesapAdi = "MAL 2", IslemKodu = 1, SeviyeKodu = 2, MuhasebeBeyanSekli = 1 } })));
            Assert.Equal(4, Say(91602, 2024));
            Assert.Empty(Hesap.FirmadanFarkliHesapKodlariniGetir(HIstek(f: aktarim)).Rows);

            // The standard chart of YONETICI (type 916), in the company's currency, its VAT account linked anew.
            StandartPlanHazirla();
            Sql("DELETE FROM MUH_TANITIM_FIRMA WHERE ID = 91603");
            // Company 91603 is recreated with currency EUR; every copied row takes that currency,
            // including the one that was USD in the standard chart.
            Sql("INSERT INTO MUH_TANITIM_FIRMA (ID, KODU, ADI, PARACINSI, IPTAL) VALUES (91603, 91603, 'FIRMA 91603', 'EUR', 0)");
            // Both cost choices are set, so all four standard rows come over.
            Assert.True(Firma.StandartHesapPlaniolustur(FIstek(new() { AktarilacakFirmaId = 91603, AktarilacakIslemYili = 2024, Tip = 916, Gider7A = 1, Gider7B = 1 })));
            Assert.Equal(4, Say(91603, 2024));
            Assert.Equal(4, Sayi($"SELECT COUNT(*) FROM {Plan} WHERE FIRMAID = 91603 AND PARACINSI = 'EUR'"));
            Assert.Equal(Id(91603, 2024, Kdv), Sayi($"SELECT KDVHESAPKODUID FROM {Plan} WHERE ID = {Id(91603, 2024, Mal)}"));

            // Deleting the 91602/2024 chart also removes that company's KDVVIRMAN and
            // KDVBEYANNAMESI rows, while the 91601/2023 source keeps its four accounts.
            Assert.True(Firma.HesapPlani_KayitIptal(FIstek(new() { Id = 91602, IslemYili = 2024, Kodu = 91602 })));
            Assert.Equal(0, Say(91602, 2024));
            Assert.Equal(0, Sayi("SELECT COUNT(*) FROM MUH_TANITIM_KDVVIRMAN WHERE FIRMAID = 91602") + Sayi("SELECT COUNT(*) FROM MUH_TANITIM_KDVBEYANNAMESI WHERE FIRMAID = 91602"));
            Assert.Equal(4, Say(91601, 2023));
        }

        [Fact]
        public void HesapPlani_DoluDonemeKopyalanmaz_GiderSecimi()
        {
            Temizle(91611, 91612, 91613);
            StandartPlanHazirla();
            // 7/A (700-789) and 7/B (790-799) cost accounts are taken only when chosen.
            foreach (var (firma, a, b, beklenen) in new[] { (91611L, 0, 0, $"{Mal},{Kdv}"), (91612L, 1, 0, $"{Mal},{Kdv},{G770}"), (91613L, 0, 1, $"{Mal},{Kdv},{G790}") })
            {
                // Each tuple gives the company, the 7/A flag, the 7/B flag and the expected codes
                // in sorted order. With neither flag only the 153 and 191 accounts are copied, 770
                // needs 7/A and 790 needs 7/B.
                Assert.True(Firma.StandartHesapPlaniolustur(FIstek(new() { AktarilacakFirmaId = firma, AktarilacakIslemYili = 2024, Tip = 916, Gider7A = a, Gider7B = b })));
                Assert.Equal(beklenen, VtKodlar(firma));
            }
            // A company-year that already has a chart is left as it is.
            Assert.False(Firma.StandartHesapPlaniolustur(FIstek(new() { AktarilacakFirmaId = 91611, AktarilacakIslemYili = 2024, Tip = 916, Gider7A = 1, Gider7B = 1 })));
            // The refused call returns false and leaves the two rows the company had, adding
            // neither 770 nor 790.
            Assert.Equal(2, Say(91611, 2024));
            // Copying from another company into 91611, which already holds a 2024 chart, is
            // refused in the same way.
            Assert.False(Firma.FirmadanHesapPlaniolustur(FIstek(new() { AktarilacakFirmaId = 91612, AktarilacakIslemYili = 2024, YeniFirmaId = 91611, YeniFirmaIslemYili = 2024 })));
            Assert.Equal(2, Say(91611, 2024));
        }

        /// <summary>
        /// Joins a company's codes with commas in ascending code order, so the expected strings
        /// follow code order rather than insert order.
        /// </summary>
        static string VtKodlar(long firma) => string.Join(",", Tablo($"SELECT HESAPKODU FROM {Plan} WHERE FIRMAID = {firma} ORDER BY HESAPKODU").Rows.Cast<DataRow>().Select(r => r[0]));

        /// <summary>
        /// Builds an account for company 91701 with only the fields a test varies. id stays 0 when
        /// saving a new account and is set to update an existing one.
        /// </summary>
        static HesapPlaniTanitimiCL H(string kod, string ad = null, int islem = 0, int seviye = 1, long id = 0, int yil = 2024) =>
            new() { Id = id, FirmaId = 91701, IslemYili = yil, HesapKodu = kod, HesapAdi = ad, IslemKodu = islem, SeviyeKodu = seviye, MuhasebeBeyanSekli = 1, BorcAlacak = 1, ParaCinsi = "TL" };

        /// <summary>
        /// Main account 120 and two detail accounts under it, with detail1 values 1 and 2.
        /// </summary>
        const string Kebir = "1200000000000000000", M1 = "1200001000000000000", M2 = "1200002000000000000";

        [Fact]
        public void HesapPlani_KaydetOkuGezListeSil()
        {
            Temizle(91701);
            long kebir = Hesap.KayitYaz(HIstek(H(Kebir, "ALICILAR")));
            long m1 = Hesap.KayitYaz(HIstek(H(M1, "ALICI 1", 1, 2)));
            long m2 = Hesap.KayitYaz(HIstek(H(M2, "ALICI 2", 1, 2)));
            // Three distinct positive IDs show that each save made its own row.
            Assert.Equal(3, new[] { kebir, m1, m2 }.Where(i => i > 0).Distinct().Count());
            // Saving with m1's ID renames that row and returns the same ID.
            Assert.Equal(m1, Hesap.KayitYaz(HIstek(H(M1, "ALICI BIR", 1, 2, m1))));

            var k = Hesap.KayitOku(HIstek(H(Kebir))).HesapTanitimi;
            // AnaHesapKodu 120 is split from the code, and AltKayitVar reports rows under the main
            // account; with details 1 and 2 saved, SonDetayHesapKodu reads 3.
            Assert.Equal((true, kebir, "ALICILAR", 120, 3, true), (k.KayitVar, k.Id, k.HesapAdi, k.AnaHesapKodu, k.SonDetayHesapKodu, k.AltKayitVar));

            // A totals row with debit 150 and credit 50 for M1, which HesapPlaniKayitOku returns
            // as ToplamBorc and ToplamAlacak, along with FisHareketGormus true.
            Sql($"INSERT INTO MUH_HESAP_TOPLAM (FIRMAID, ISLEMYILI, HESAPKODU, BORC, ALACAK) VALUES (91701, 2024, '{M1}', 150, 50)");
            var h = Hesap.HesapPlaniKayitOku(HIstek(H(M1))).HesapTanitimi;
            Assert.Equal((m1, "ALICI BIR", 150m, 50m, true), (h.Id, h.HesapAdi, h.ToplamBorc, h.ToplamAlacak, h.FisHareketGormus));

            // The dotted format is the main account followed by detail parts of four digits each,
            // with trailing zero parts left out: 120.0001 finds M1, and M2 reads back as 120.0002.
            Assert.Equal(m1, Hesap.KayitOku_HesapFormat(HIstek(new() { FirmaId = 91701, IslemYili = 2024, HesapFormat = "120.0001" })).HesapTanitimi.Id);
            var i2 = Hesap.IdOku(HIstek(new() { Id = m2 })).HesapTanitimi;
            Assert.Equal((M2, "120.0002"), (i2.HesapKodu, i2.HesapFormat));

            // With no code given, first and last follow code order within the company-year: the
            // 120 main account comes first and M2 last, and M1 is both next after the main account
            // and previous before M2.
            Assert.Equal(kebir, Hesap.IlkKayit(HIstek(H(null))).HesapTanitimi.Id);
            Assert.Equal(m2, Hesap.SonKayit(HIstek(H(null))).HesapTanitimi.Id);
            Assert.Equal(m1, Hesap.SonrakiKayit(HIstek(H(Kebir))).HesapTanitimi.Id);
            Assert.Equal(m1, Hesap.OncekiKayit(HIstek(H(M2))).HesapTanitimi.Id);

            // A lookup by parts returns the names of both levels, for main 120 and detail1 2.
            var ad = Hesap.KodaGoreOku(HIstek(new() { FirmaId = 91701, IslemYili = 2024, AnaHesapKodu = 120, DetayKodu1 = 2, MuhasebeBeyanSekli = 1 })).HesapTanitimi;
            Assert.Equal(("ALICILAR", "ALICI 2"), (ad.AnaHesapAdi, ad.DetayAdi1));

            // The signing director has a passport only: no KIMLIK or TCKIMLIK.
            Sql("DELETE FROM PER_PERSONEL_TANITIMI WHERE FIRMAID = 91701");
            Sql("INSERT INTO PER_PERSONEL_TANITIMI (ID, FIRMAID, ADI, SOYADI, DIREKTORSEKRETER, PASAPORT, IMZAYETKILISI) VALUES (91701, 91701, 'AD', 'SOYAD', 1, 'P91701', 1)");
            var ds = Hesap.Liste(HIstek(new() { FirmaId = 91701, IslemYili = 2024, AnaHesapKodu = 120 }));
            Assert.Equal(new[] { "HESAPPLANI", "STOKKART", "CARIKART", "DIREKTOR" }, ds.Tables.Cast<DataTable>().Select(t => t.TableName));
            var direktor = ds.Tables["DIREKTOR"].Rows[0];
            // The missing identity numbers come back as 0 rather than DBNull, and the name is the
            // first name and surname joined by a space.
            Assert.Equal(("AD SOYAD", 0L, 0L, "P91701"), (direktor["DIREKTORADISOYADI"], direktor["DIREKTORKIMLIK"], direktor["DIREKTORTCKIMLIK"], direktor["DIREKTORPASAPORTNO"]));
            // ISLEMKODU 0 shows as "Kebir" and 1 as "Muavin", listed in code order.
            Assert.Equal(new object[] { "Kebir", "Muavin", "Muavin" }, ds.Tables["HESAPPLANI"].Rows.Cast<DataRow>().Select(r => r["ISLEMADI"]));

            var aktif = Hesap.AktifHesapPlaniListesi(HIstek(H(null)));
            Assert.Equal("HESAPPLANI", aktif.TableName);
            // Of the three accounts, only M1 comes back in the active list.
            Assert.Equal(m1, Convert.ToInt64(Assert.Single(aktif.Rows.Cast<DataRow>())["ID"]));
            var muavin = Hesap.DinakimMuavinListe(HIstek(H(null)));
            // The muavin list holds the two ISLEMKODU 1 rows; the full list holds all three.
            Assert.Equal(("HESAPPLANI", 2), (muavin.TableName, muavin.Rows.Count));
            var liste = Hesap.HesapPlaniListesi(HIstek(H(null)));
            Assert.Equal(("HESAPPLANI", 3), (liste.TableName, liste.Rows.Count));

            // IptalBasariliBasarisiz 0 means the delete went through; 1 means it was refused, as
            // the last test shows.
            Assert.Equal(0, Hesap.KayitIptal(HIstek(H(null, id: m2))).HesapTanitimi.IptalBasariliBasarisiz);
            Assert.Equal(2, Say(91701, 2024));
            // MuhasebeBeyanSekli 1 on the company picks the ledger-line check; with no use found,
            // both rows are deleted and true is returned.
            Assert.True(Hesap.CokluHesapPlaniSilme(HIstek(liste: new() { new() { Id = kebir }, new() { Id = m1 } }, f: new() { MuhasebeBeyanSekli = 1 })));
            Assert.Equal(0, Say(91701, 2024));
        }

        [Fact]
        public void HesapKodu_ParcalaBirlestir()
        {
            // HesapKoduOlustur pads to the full 19 digits, while HesapKoduBirlestir drops trailing
            // zero parts, so (120, 1, 2, 0, 0) gives 120 0001 0002, 11 digits.
            var ci = new HesapPlaniTanitimiCI();
            Assert.Equal("1200001000200030004", ci.HesapKoduOlustur(120, 1, 2, 3, 4));
            Assert.Equal("1200001000200000000", ci.HesapKoduOlustur(120, 1, 2, 0, 0));
            Assert.Equal("12000010002", ci.HesapKoduBirlestir(120, 1, 2, 0, 0));
            // Parcala reverses Olustur: 770 | 1234 | 0002 | 0003 | 0999 gives 770, 1234, 2, 3 and
            // 999.
            var p = ci.HesapKoduParcala("7701234000200030999");
            Assert.Equal((770, 1234, 2, 3, 999), (p.AnaHesapKodu, p.DetayKodu1, p.DetayKodu2, p.DetayKodu3, p.DetayKodu4));

            // The view splits and shows a code the same way, and Liste filters on the joined parts.
            Temizle(91711);
            // The three codes are 120.0001, 120.0001.0002.0003.0004 and 120.0002.
            foreach (var kod in new[] { ci.HesapKoduOlustur(120, 1, 0, 0, 0), ci.HesapKoduOlustur(120, 1, 2, 3, 4), ci.HesapKoduOlustur(120, 2, 0, 0, 0) })
                Ekle(Plan, Kolonlar, $"91711, 2024, '{kod}', 'H', 1, 2");
            var v = Tablo("SELECT * FROM V_HESAPPLANI WHERE FIRMAID = 91711 AND HESAPKODU = '1200001000200030004'").Rows[0];
            // The view splits the code into the same numeric parts as HesapKoduParcala, plus the
            // dotted format.
            Assert.Equal("120 1 2 3 4 120.0001.0002.0003.0004", string.Join(" ", new[] { "ANAHESAP", "DETAY1", "DETAY2", "DETAY3", "DETAY4", "HESAPFORMAT" }.Select(c => v[c])));
            var ds = Hesap.Liste(HIstek(new() { FirmaId = 91711, IslemYili = 2024, AnaHesapKodu = 120, DetayKodu1 = 1 }));
            // Filtering on main 120 and detail1 1 keeps both codes whose first two parts match, at
            // any depth, and drops 120.0002.
            Assert.Equal(new object[] { "1200001000000000000", "1200001000200030004" }, ds.Tables["HESAPPLANI"].Rows.Cast<DataRow>().Select(r => r["HESAPKODU"]));
        }

        [Fact]
        public void HesapPlani_AyniKodTekKayit_KullanilanSilinmez()
        {
            Temizle(91701);
            long id = Hesap.KayitYaz(HIstek(H(M1, "A", 1, 2)));
            // The same code in the same company-year never makes a second row; another year is a row of its own.
            Hesap.KayitYaz(HIstek(H(M1, "B", 1, 2)));
            // Saving with the ID still leaves one row, whose name ends up as C.
            Assert.Equal(id, Hesap.KayitYaz(HIstek(H(M1, "C", 1, 2, id))));
            Assert.Equal(1, Say(91701, 2024));
            Assert.Equal("C", Hesap.IdOku(HIstek(new() { Id = id })).HesapTanitimi.HesapAdi);
            // The same code for 2023 becomes a new row with its own ID.
            long id23 = Hesap.KayitYaz(HIstek(H(M1, "D", 1, 2, yil: 2023)));
            Assert.NotEqual(id, id23);

            // An account with ledger lines (balance sheet) or book entries (business book) is not deleted.
            long m2 = Hesap.KayitYaz(HIstek(H(M2, "E", 1, 2)));
            // A ledger line points at id and reuses id as its own row ID; the business-book entry
            // below does the same with id23 for 2023.
            Sql($"INSERT INTO MUH_FIS_DETAY (ID, HESAPKODUID) VALUES ({id}, {id})");
            Sql($"INSERT INTO MUH_ISLETME_EVRAKGIRISI (ID, FIRMAID, ISLEMYILI, HESAPKODUID) VALUES ({id23}, 91701, 2023, {id23})");
            // The delete returns 1 because the 2024 account has a ledger line.
            Assert.Equal(1, Hesap.KayitIptal(HIstek(H(null, id: id))).HesapTanitimi.IptalBasariliBasarisiz);
            var isletme = H(null, id: id23, yil: 2023);
            // MuhasebeBeyanSekli 2 makes the delete check business-book entries instead of ledger
            // lines.
            isletme.MuhasebeBeyanSekli = 2;
            Assert.Equal(1, Hesap.KayitIptal(HIstek(isletme)).HesapTanitimi.IptalBasariliBasarisiz);
            // The bulk delete returns false when any listed account is in use, and id itself
            // stays.
            Assert.False(Hesap.CokluHesapPlaniSilme(HIstek(liste: new() { new() { Id = id }, new() { Id = m2 } }, f: new() { MuhasebeBeyanSekli = 1 })));
            Assert.Equal(id, Sayi($"SELECT ID FROM {Plan} WHERE FIRMAID = 91701 AND ISLEMYILI = 2024"));
            // The 2023 row stays as well.
            Assert.Equal(1, Say(91701, 2023));
        }
    }
}
