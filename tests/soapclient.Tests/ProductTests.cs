using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using guardxcslib;
using Xunit;

namespace soapclient.Tests
{
    public class ProductTests
    {
        private static string Replies(string producttype)
        {
            string path = Path.Combine(Path.GetTempPath(), "soapclient-replies.txt");
            File.WriteAllText(path, File.ReadAllText(Path.Combine(StandIns.Root, "stubs", "guardxservice", "replies.txt"))
                .Replace("<producttype>MSAV<", "<producttype>" + producttype + "<")
                .Replace("<productname>NORVARIO Internet Security<", "<productname>Produkt " + producttype + "<"));
            return "\"" + path + "\"";
        }

        [Theory]
        [InlineData("msav", AppFunctions.APP_TYPE.A1PC, "NORVARIO Internet Security", "asmp.operator-one.example")]
        [InlineData("SIMAV", AppFunctions.APP_TYPE.SIM, "Produkt SIMAV", "asmp.operator-two.example")]
        [InlineData("VIMAV", AppFunctions.APP_TYPE.VIP, "Produkt VIMAV", "secure.operator-three.example")]
        [InlineData("FL1AV", AppFunctions.APP_TYPE.TORRIRIX, "Produkt FL1AV", "asmp.operator-four.example")]
        public void ProductDetailsComeFromTheConfiguration(string producttype, int appType, string productName, string host)
        {
            using (StandIns.Service(Replies(producttype)))
            {
                CProgram.pipeClient = new CPipeMethods();
                CProgram.pipeClient.Open(".", 32772, 0);
                CProgram.soapClient = new ClientWebserviceService();

                CProgram.setProductDetails();
            }

            Assert.Equal(appType, CProgram.MY_APPTYPE);
            Assert.Equal(productName, CProgram.productName);
            Assert.Equal(host, new System.Uri(CProgram.soapClient.Url).Host);
        }

        [Fact]
        public void ProductDetailsDefaultWithoutConfiguration()
        {
            CProgram.pipeClient = new CPipeMethods();
            CProgram.soapClient = new ClientWebserviceService();
            CProgram.productName = "";
            CProgram.soapClient.Url = "http://localhost/";

            CProgram.setProductDetails();

            Assert.Equal("NORVARIO Internet Security", CProgram.productName);
            Assert.Equal("NORVARIO", CProgram.mobilenet);
            Assert.Equal("asmp.operator-one.example", new System.Uri(CProgram.soapClient.Url).Host);
        }

        [Theory]
        [InlineData(AppFunctions.APP_TYPE.A1PC)]
        [InlineData(AppFunctions.APP_TYPE.TORRIRIX)]
        public void TarifWindowShowsTheTarifs(int appType)
        {
            IdentifyUserResponse response;
            using (StandIns.All())
            {
                CProgram.soapClient = new ClientWebserviceService();
                CProgram.soapClient.Proxy = new WebProxy("http://127.0.0.1:18091");
                response = CProgram.soapClient.identifyUser();
                string language = "";
                CLanguage.CreatePipeBuff();
                CLanguage.LoadGuiLanguage(ref language);
                CLanguage.DeletePipeBuff();
            }
            CProgram.MY_APPTYPE = appType;
            CProgram.productName = "NORVARIO Internet Security";

            using (CTarifList form = new CTarifList(response.tarifList, response.email, response.agb, "", ""))
            {
                form.Show();
                Control group = form.Controls["buttongroup"];
                var visible = group.Controls.Cast<RadioButton>().Where(r => r.Visible).ToList();
                Control email = form.Controls["tbEmail"], order = form.Controls["bUpdate"];

                Assert.Equal("Bitte wählen Sie Ihren Tarif für NORVARIO Internet Security ", form.Controls["lChooseRate"].Text);
                Assert.Equal(new[] { "tarif0", "tarif1", "tarif2" }, visible.Select(r => r.Name));
                Assert.Equal("Internet Security PC, 2,95 EUR pro Monat", visible[1].Text);
                Assert.Equal(3 + 3 * 23, group.Height);
                int lastRow = group.Bottom + 15 + 20 + email.Height;
                if (appType == AppFunctions.APP_TYPE.TORRIRIX)
                    lastRow += 15 + order.Height + 15 + form.Controls["lblOnlineShopLink"].Height;
                Assert.Equal(40 + lastRow + order.Height, form.Height);
                bool shop = appType == AppFunctions.APP_TYPE.TORRIRIX;
                Assert.Equal(shop, form.Controls["bCancel"].Visible);
                Assert.Equal(shop, form.Controls["lblOnlineShopLink"].Visible);
                Assert.Equal(shop ? "Tarif buchen" : "Bestellen", order.Text);
            }
        }
    }
}
