/*
 * Checks the schema services and VtIslem.VtObjeOlustur against KURUM1 and the default schema,
 * which is reached with the empty institution code. Each test first changes the database by hand,
 * then calls the code under test and reads the result back from the Oracle dictionary views.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValleLio.Lib.CInterface;
using ValleLio.Lib.Vt;
using ValleLio.WS.Vt;
using Xunit;
using static ValleLio.WS.Tests.TestVeri;

namespace ValleLio.WS.Tests
{
    [Collection("Servis")]
    public class VeriTabaniTests
    {
        [Fact]
        public void KurumSemasi_OlusturGuncelle()
        {
            const string sureSql = "SELECT CLIENTGUNCELLEMESURESI FROM SERVISPARAMETRE WHERE ID = 1";
            // 24 is a marker: the upgrade calls below must leave it in place, while VtOlustur
            // reseeds it to 86400.
            VtIslem.ExecuteNonQuery("UPDATE SERVISPARAMETRE SET CLIENTGUNCELLEMESURESI = 24 WHERE ID = 1", ServisFixture.Kurum);

            // Upgrading and listing modules stop at the licence: no module is licensed.
            var kurulum = ServisFixture.Kanal<ISrvKurulumSV>("SrvKurulumSV");
            Assert.Null(kurulum.VtGuncelle(new List<string> { "ValleLio.WS.dll" }, ServisFixture.Kurum));
            Assert.Null(kurulum.VtGuncelle(new List<string> { "*" }, ServisFixture.Kurum));
            Assert.Empty(kurulum.GuncellenecekModulListesi(ServisFixture.Istek()));
            Assert.Equal(24L, Sayi(sureSql));

            // Creating over the existing schema reports no error and seeds the parameters again.
            var sonuc = ServisFixture.Kanal<ISrvVeriTabaniSV>("SrvVeriTabaniSV").VtOlustur(new VtOlusturGType { Istek = ServisFixture.Istek() });
            // Passing sonuc as the message shows any error text when the check fails.
            Assert.True(string.IsNullOrEmpty(sonuc), sonuc);
            Assert.Equal(86400L, Sayi(sureSql));
            Assert.Equal(1L, Sayi("SELECT COUNT(*) FROM SERVISKULLANICI WHERE ID = 1 AND KODU = 'ADMIN'"));
        }

        [Fact]
        public void VtObjeleri_ListeKarsilastir()
        {
            var sv = ServisFixture.Kanal<ISrvVeriTabaniKontrolSV>("SrvVeriTabaniKontrolSV");
            var tablolar = sv.GetUserObjects(ServisFixture.Istek(), VtObjeTur.Table);
            Assert.Equal("USER_OBJECTS", tablolar.TableName);
            // Only tables are asked for, so the view V_SERVISLINANESNE must be absent while the
            // tables are listed.
            var adlar = tablolar.Rows.Cast<DataRow>().Select(r => (string)r["OBJECT_NAME"]).ToList();
            Assert.Contains("SERVISLINANESNE", adlar);
            Assert.Contains("SERVISKULLANICI", adlar);
            Assert.DoesNotContain("V_SERVISLINANESNE", adlar);

            // VtKarsilastir brings the default schema's object table back to its definition.
            VtIslem.ExecuteNonQuery("ALTER TABLE SERVISLINANESNE DROP COLUMN LINKID", "");
            sv.VtKarsilastir();
            Assert.Equal(1L, Sayi("SELECT COUNT(*) FROM USER_TAB_COLS WHERE TABLE_NAME = 'SERVISLINANESNE' AND COLUMN_NAME = 'LINKID'", ""));
        }

        /// <summary>
        /// A table with a required KOD VARCHAR2(20), a TUTAR NUMBER(18,2) and one index on KOD with
        /// Sira 1; a fresh instance is built for each call.
        /// </summary>
        static VtTable DenemeTablo()
        {
            var vt = new VtTable { ObjeAd = "TST_OBJEOLUSTUR" };
            var kod = new VtKolonVarChar2 { ColumnName = "KOD", Size = 20, NotNull = true };
            vt.Kolonlar.Add(kod);
            vt.Kolonlar.Add(new VtKolonNumber { ColumnName = "TUTAR", Precision = 18, Scale = 2 });
            vt.Indexler.Add(new VtIndex { Sira = 1, Kolonlar = { kod } });
            return vt;
        }

        [Fact]
        public void VtObjeOlustur_TekrarVeEksikKolon()
        {
            const string kurum = ServisFixture.Kurum;
            VtIslem.ExecuteNonQuery("DROP TABLE IF EXISTS TST_OBJEOLUSTUR", kurum);
            Assert.Null(new VtIslem().VtObjeOlustur(DenemeTablo(), kurum));
            // Two columns are declared but 8 are expected, so VtObjeOlustur adds six more, ID
            // among them, as the INSERT below relies on.
            Assert.Equal(8L, Sayi("SELECT COUNT(*) FROM USER_TAB_COLS WHERE TABLE_NAME = 'TST_OBJEOLUSTUR'"));
            VtIslem.ExecuteNonQuery("INSERT INTO TST_OBJEOLUSTUR (ID, KOD, TUTAR) VALUES (1, 'A', 2.5)", kurum);

            // A second run creates nothing again: no error text, the row and the single index stay.
            Assert.Null(new VtIslem().VtObjeOlustur(DenemeTablo(), kurum));
            Assert.Equal(1L, Sayi("SELECT COUNT(*) FROM TST_OBJEOLUSTUR"));
            // The expected index name is IK, then the table name, then the index's Sira.
            Assert.Equal(1L, Sayi("SELECT COUNT(*) FROM USER_INDEXES WHERE TABLE_NAME = 'TST_OBJEOLUSTUR' AND INDEX_NAME = 'IKTST_OBJEOLUSTUR1'"));

            // A column missing from the table is added; the rows are kept.
            VtIslem.ExecuteNonQuery("ALTER TABLE TST_OBJEOLUSTUR DROP COLUMN TUTAR", kurum);
            Assert.Null(new VtIslem().VtObjeOlustur(DenemeTablo(), kurum));
            Assert.Equal(1L, Sayi("SELECT COUNT(*) FROM USER_TAB_COLS WHERE TABLE_NAME = 'TST_OBJEOLUSTUR' AND COLUMN_NAME = 'TUTAR'"));
            // ExecuteScalar's object result is compared with the string "A", so KOD must come back
            // as a string.
            Assert.Equal("A", VtIslem.ExecuteScalar("SELECT KOD FROM TST_OBJEOLUSTUR WHERE ID = 1", kurum));
            VtIslem.ExecuteNonQuery("DROP TABLE TST_OBJEOLUSTUR", kurum);
        }
    }
}
