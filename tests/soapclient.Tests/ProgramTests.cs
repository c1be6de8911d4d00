using System.IO;
using System.Linq;
using System.Xml.Serialization;
using guardxcslib;
using soapclient;
using Xunit;

namespace soapclient.Tests
{
    public class ProgramTests
    {
        [Theory]
        [InlineData("MSAV", AppFunctions.APP_TYPE.A1PC)]
        [InlineData("SIMAV", AppFunctions.APP_TYPE.SIM)]
        [InlineData("VIMAV", AppFunctions.APP_TYPE.VIP)]
        [InlineData("FL1AV", AppFunctions.APP_TYPE.TORRIRIX)]
        [InlineData("anything", AppFunctions.APP_TYPE.A1PC)]
        public void ProductStringGivesAppType(string product, int appType)
        {
            Assert.Equal(appType, CProgram.getApptypeFromString(product));
        }

        [Fact]
        public void TarifListFromServiceBecomesTarifs()
        {
            const string xml =
                "<identifyUserReturn xmlns='urn:MSAV_Client_Webservice'><code>OK</code><tarifList>" +
                "<tarif><demo>true</demo><soc>S1</soc><descr>Demo 30 Tage</descr></tarif>" +
                "<tarif><soc>S2</soc><descr>Monat</descr><demo>FALSE</demo></tarif>" +
                "</tarifList></identifyUserReturn>";
            XmlSerializer serializer = new XmlSerializer(typeof(IdentifyUserResponse),
                new XmlRootAttribute("identifyUserReturn") { Namespace = "urn:MSAV_Client_Webservice" });
            IdentifyUserResponse response = (IdentifyUserResponse)serializer.Deserialize(new StringReader(xml));

            var tarife = CProgram.getTariflist(response.tarifList).ToList();

            Assert.Equal(new[] { "S1", "S2" }, tarife.Select(t => t.Soc));
            Assert.Equal(new[] { "Demo 30 Tage", "Monat" }, tarife.Select(t => t.Description));
            Assert.Equal(new[] { true, false }, tarife.Select(t => t.IsDemo));
        }
    }
}
