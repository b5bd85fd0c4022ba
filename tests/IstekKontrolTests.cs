/*
 * Checks the server's request validation through the user service's TemaCek call. A request passes
 * once. Four variations are refused, each with a fault whose text the client reads: a replay, a
 * field changed without a fresh hash, a hash over another licence number, and an unknown machine.
 * A user saved with no MACID passes from a new machine, and the DEMO institution skips the machine
 * check.
 */
using System.ServiceModel;
using ValleLio.Lib.CInterface;
using ValleLio.WS.CVt;
using Xunit;
using static ValleLio.WS.Tests.TestVeri;

namespace ValleLio.WS.Tests
{
    [Collection("Servis")]
    public class IstekKontrolTests
    {
        [Fact]
        public void IstekKontrol_HashTekrarMakineVeDemo()
        {
            // Each refusal below differs in one thing only from a request that passes; the client reads its text.
            Kullanici(120, ek: "MACID = 'AA-20'");
            var s = ServisFixture.Kanal<ISrvKullaniciSV>("SrvKullaniciSV");

            var istek = ServisFixture.Istek(120, macId: "AA-20");
            Assert.Equal(3, s.TemaCek(istek));
            Assert.Equal("Bu istek daha önce işlem görmüş!", Assert.ThrowsAny<FaultException>(() => s.TemaCek(istek)).Message);

            var degisen = ServisFixture.Istek(120, macId: "AA-20");
            // The field changes after the hash was computed and the hash is not redone, so they no
            // longer match.
            degisen.LinaNesneId = 7;
            Assert.Equal("HashCode hatası!", Assert.ThrowsAny<FaultException>(() => s.TemaCek(degisen)).Message);
            var baskaLisans = ServisFixture.Istek(120, macId: "AA-20");
            baskaLisans.KurumLisans = "BASKA-LISANS";
            // The hash is recomputed and still refused, because the server checks it against its
            // own licence number.
            baskaLisans.GetDestekHashCode();
            Assert.Equal("HashCode hatası!", Assert.ThrowsAny<FaultException>(() => s.TemaCek(baskaLisans)).Message);

            // User 120 is tied to AA-20, so a request from BB-20 is refused.
            Assert.StartsWith("Hay aksi!", Assert.ThrowsAny<FaultException>(() => s.TemaCek(ServisFixture.Istek(120, macId: "BB-20"))).Message);
            Kullanici(122);
            // User 122 was saved with no MACID, so BB-20 passes.
            Assert.Equal(3, s.TemaCek(ServisFixture.Istek(122, macId: "BB-20")));

            // DEMO does not check the machine.
            Assert.Equal("", new VtOlustur().GetVtOlustur("DEMO") ?? "");
            Kullanici(120, ek: "MACID = 'AA-20'", kurum: "DEMO");
            Assert.Equal(3, s.TemaCek(ServisFixture.Istek(120, "DEMO", "BB-20")));
        }
    }
}
