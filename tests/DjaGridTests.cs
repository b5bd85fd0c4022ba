/*
 * Runs the document-page service through one full cycle for document 91901: add a binary file,
 * read it back filtered by document and type, update its description, delete it. Each step is
 * checked against both the service's answers and the DJASAYFA and SERVISVERIISLEM tables.
 */
using ValleLio.Lib.CInterface;
using ValleLio.Lib.CLib;
using Xunit;
using static ValleLio.WS.Tests.TestVeri;

namespace ValleLio.WS.Tests
{
    [Collection("Servis")]
    public class DjaGridTests
    {
        /// <summary>
        /// Wraps a document in the request envelope with a fresh request from the fixture.
        /// </summary>
        static DjaBelgeType B(DjaBelgeCL belge) => new() { Istek = ServisFixture.Istek(), Belge = belge };

        [Fact]
        public void DjaBelge_EkleOkuGuncelleSil()
        {
            var dja = ServisFixture.Kanal<ISrvDjaGridSV>("SrvDjaGridSV");
            // Clears leftovers from earlier runs, so the Assert.Single reads below see only this
            // run's row.
            Sql("DELETE FROM DJASAYFA WHERE BELGEID = 91901", "");
            // Baseline for the log count: the add, update and delete must each log exactly one
            // DJASAYFA row, giving log + 3 at the end.
            long log = Sayi("SELECT COUNT(*) FROM SERVISVERIISLEM WHERE TABLO = 'DJASAYFA'", "");
            var icerik = new byte[] { 0, 1, 2, 39, 92, 250, 255 };
            var sorgu = new DjaBelgeCL { BelgeId = 91901, Tip = "FATURA" };

            var eklenen = dja.Ekle(B(new() { BelgeId = 91901, Tip = "FATURA", DosyaAdi = "fatura.pdf", Uzanti = "pdf", Icerik = icerik, Aciklama = "ilk" }));
            Assert.True(eklenen.Id > 0);
            Assert.Equal("fatura.pdf", eklenen.DosyaAdi);
            Assert.NotNull(eklenen.Tarih);
            Assert.Equal(icerik.Length, Sayi($"SELECT BOYUT FROM DJASAYFA WHERE ID = {eklenen.Id}", ""));

            var okunan = Assert.Single(dja.KayitOku(B(sorgu)));
            Assert.Equal((eklenen.Id, "pdf", "ilk"), (okunan.Id, okunan.Uzanti, okunan.Aciklama));
            Assert.Equal(icerik, okunan.Icerik);
            // Same BelgeId with another Tip returns nothing, so reads filter on type as well as
            // document id.
            Assert.Empty(dja.KayitOku(B(new() { BelgeId = 91901, Tip = "IRSALIYE" })));

            dja.Guncelle(B(new() { Id = eklenen.Id, Aciklama = "ikinci" }));
            Assert.Equal("ikinci", Assert.Single(dja.KayitOku(B(sorgu))).Aciklama);

            dja.KayitSil(B(new() { Id = eklenen.Id, Aciklama = "ikinci" }));
            Assert.Empty(dja.KayitOku(B(sorgu)));
            Assert.Equal(log + 3, Sayi("SELECT COUNT(*) FROM SERVISVERIISLEM WHERE TABLO = 'DJASAYFA'", ""));
        }
    }
}
