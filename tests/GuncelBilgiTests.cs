/*
 * Exercises the update-information service and the update-file service through channels from
 * ServisFixture. The Servis collection keeps these tests from running in parallel with other
 * classes in that collection, which share the database and working directory. The tests cover four
 * areas: reading module versions and serving files from the update folder, writing and reading the
 * client update interval, writing and listing module-check rows, and the support-info call,
 * including its refusal of a repeated request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Oracle.DataAccess.Client;
using ValleLio.Lib.CInterface;
using ValleLio.WS.Vt;
using Xunit;

namespace ValleLio.WS.Tests
{
    [Collection("Servis")]
    public class GuncelBilgiTests
    {
        /// <summary>
        /// Expression-bodied, so Kanal is called again on every use of Servis.
        /// </summary>
        static ISrvGuncelBilgiSV Servis => ServisFixture.Kanal<ISrvGuncelBilgiSV>("SrvGuncelBilgiSV");

        [Fact]
        public void IstemciGuncellemeDosyalari_SurumListeDosya()
        {
            var sv = Servis;
            string modul = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MySqlConnector.dll");
            // CheckModul answers with the file version of the named module, so the expected value
            // is read from the same DLL beside the test assembly through FileVersionInfo.
            Assert.Equal(FileVersionInfo.GetVersionInfo(modul).FileVersion, sv.CheckModul(new CheckModulGType { ModulAd = modul }));
            Assert.NotEqual("0.0.0.0", sv.CheckModul(new CheckModulGType { ModulAd = modul }));
            Assert.Equal("0.0.0.0", sv.CheckModul(new CheckModulGType { ModulAd = modul + ".yok" }));
            // No module is licensed (the licence stand-in refuses every code), so there is nothing to offer.
            Assert.Empty(sv.CheckModulList(new CheckModulListGType()));
            Assert.Empty(sv.GuncelModulList());

            // ServisUpdatePath is update\ under the working directory.
            var icerik = Enumerable.Range(0, 70000).Select(i => (byte)(i * 7)).ToArray();
            // The 70000 bytes are i*7 wrapped to a byte, so a truncated or reordered transfer
            // fails the byte comparison; WriteAllBytes does not create the update folder, so it
            // must already exist.
            File.WriteAllBytes(Path.Combine("update", "J20Istemci.dll"), icerik);
            // Written to the working directory, one level above update\, so it exists but lies
            // outside the update folder.
            File.WriteAllBytes("J20Disari.dll", new byte[] { 1, 2, 3 });
            var dosya = ServisFixture.Kanal<ISrvIstemciGuncellemeDosyaSV>("SrvIstemciGuncellemeDosyaSV");
            var gelen = dosya.GetFile(new GetFileGType { ModulAd = "J20Istemci.dll" });
            // On success Hata carries "-1"; failures carry the message text checked below.
            Assert.Equal("-1", gelen.Hata);
            Assert.Equal(icerik.Length, gelen.Length);
            // The test reads the returned stream by casting it to MemoryStream, and that cast is
            // part of what the assertion relies on.
            Assert.Equal(icerik, ((MemoryStream)gelen.FileByteStream).ToArray());
            Assert.Equal("Dosya Bulunamadı!", dosya.GetFile(new GetFileGType { ModulAd = "J20Yok.dll" }).Hata);
            // Outside the update folder nothing is served, even when the file exists.
            Assert.Equal("Dosya Bulunamadı!", dosya.GetFile(new GetFileGType { ModulAd = "../J20Disari.dll" }).Hata);

            // GetOnlyLocalFile serves the path it is given.
            var yerel = dosya.GetOnlyLocalFile(new GetFileGType { ModulAd = "J20Disari.dll" });
            // The bare name is found in the working directory, where J20Disari.dll was written,
            // not under update\.
            Assert.Equal("-1", yerel.Hata);
            Assert.Equal(new byte[] { 1, 2, 3 }, ((MemoryStream)yerel.FileByteStream).ToArray());
            Assert.Equal("Dosya Bulunamadı!", dosya.GetOnlyLocalFile(new GetFileGType { ModulAd = "J20Yok.dll" }).Hata);
        }

        [Fact]
        public void ClientUpdateTime_YazOku()
        {
            var sv = Servis;
            // Two writes in a row, 3721 then 600, check that the second overwrites the first.
            sv.ClientUpdateTimeSet(ServisFixture.Istek(), 3721);
            Assert.Equal(3721, sv.ClientUpdateTimeGet(ServisFixture.Istek()));
            sv.ClientUpdateTimeSet(ServisFixture.Istek(), 600);
            Assert.Equal(600, sv.ClientUpdateTimeGet(ServisFixture.Istek()));
            // Reading SERVISPARAMETRE row ID 1 directly shows the setter persists the value in
            // that row.
            Assert.Equal(600L, TestVeri.Sayi("SELECT CLIENTGUNCELLEMESURESI FROM SERVISPARAMETRE WHERE ID = 1"));
        }

        [Fact]
        public void VtGuncelModul_YazListe()
        {
            // Deleting first makes the insert below leave exactly one row with this name, whatever
            // earlier runs left behind.
            VtIslem.ExecuteNonQuery("DELETE FROM SERVISMODULKONTROL WHERE MODULAD = :MODULAD", new List<OracleParameter> { new OracleParameter("MODULAD", "J22Eski.WS.dll") }, ServisFixture.Kurum);
            // NVL(MAX(ID),0) + 1 gives the next ID, or 1 on an empty table; the insert gives no
            // ISLEMTARIHI.
            VtIslem.ExecuteNonQuery("INSERT INTO SERVISMODULKONTROL (ID, MODULAD, VERSIYON, ISLEM) VALUES ((SELECT NVL(MAX(ID),0) + 1 FROM SERVISMODULKONTROL), :MODULAD, '1.2.3.4', 0)",
                new List<OracleParameter> { new OracleParameter("MODULAD", "J22Eski.WS.dll") }, ServisFixture.Kurum);
            var sv = Servis;
            var liste = sv.VtGuncelModulList(ServisFixture.Istek());
            Assert.Equal("SERVISMODULKONTROL", liste.TableName);
            var satir = Assert.Single(liste.Select("MODULAD = 'J22Eski.WS.dll'"));
            Assert.Equal("1.2.3.4", satir["VERSIYON"]);
            // Although the insert set no ISLEMTARIHI, the listed row is expected to carry a value.
            Assert.NotEqual(DBNull.Value, satir["ISLEMTARIHI"]);

            // The rows are replaced by the licensed modules found: none is licensed, so the list empties.
            var yeni = sv.VtGuncelModulYaz(ServisFixture.Istek());
            Assert.Equal("SERVISMODULKONTROL", yeni.TableName);
            Assert.Equal(0, yeni.Rows.Count);
            Assert.Equal(0, sv.VtGuncelModulList(ServisFixture.Istek()).Rows.Count);
            // COUNT(*) over the whole table shows every row was removed, not only the one this
            // test inserted.
            Assert.Equal(0L, TestVeri.Sayi("SELECT COUNT(*) FROM SERVISMODULKONTROL"));
        }

        [Fact]
        public void VersiyonDestekBilgileri_BilinmeyenKurumBos()
        {
            // KURUM1 is no customer in YONETICI (no licence rows): neither release notes nor support calls.
            var istek = new CheckModulGType { Istek = ServisFixture.Istek(), IslemYili = 2024 };
            var ds = Servis.VersiyonDestekBilgileri(istek);
            Assert.Equal("VDB", ds.DataSetName);
            // A DataSet named VDB still comes back, holding no tables, rather than null.
            Assert.Empty(ds.Tables);
            // The request is checked: the same one again is refused as a replay.
            Assert.ThrowsAny<System.ServiceModel.FaultException>(() => Servis.VersiyonDestekBilgileri(istek));
        }
    }
}
