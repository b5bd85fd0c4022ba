using ValleLio.Lib.CInterface;
using Xunit;

namespace ValleLio.WS.Tests
{
    [Collection("Servis")]
    public class GenelTests
    {
        [Fact]
        public void ServisKontrol_CevapVerir()
        {
            Assert.True(ServisFixture.Kanal<ISrvGenelSV>("SrvGenelSV").ServisKontrol());
        }
    }
}
