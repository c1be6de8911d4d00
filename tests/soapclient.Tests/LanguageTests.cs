using guardxcslib;
using Xunit;

namespace soapclient.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void TextsComeFromTheService()
        {
            string language = "";
            using (StandIns.Service())
            {
                CLanguage.CreatePipeBuff();
                Assert.True(CLanguage.LoadGuiLanguage(ref language));
                CLanguage.DeletePipeBuff();
            }

            Assert.Equal("Deutsch", language);
            Assert.Equal("Bitte wählen Sie Ihren Tarif für %pn", CLanguage.Get(vuText.MsavlicTarifWaehlen));
            Assert.Equal("", CLanguage.Get(vuText.MsavlicTarifAuswaehlen));

            // ohne Service keine Sprache (RC_ERROR_CANT_LOAD_LANGUAGE)
            CLanguage.CreatePipeBuff();
            Assert.False(CLanguage.LoadGuiLanguage(ref language));
            CLanguage.DeletePipeBuff();
        }

        [Fact]
        public void SecondStartFindsTheRunningInstance()
        {
            using (StandIns.Service())
            {
                // ohne Webservice zeigt die erste Instanz ihre Meldung und wartet
                var first = StandIns.StartProgram("");
                StandIns.WaitForCommand("GET_LANGUAGE");
                try
                {
                    Assert.Equal(AppFunctions.returnCodes.RC_ERROR_ALREADY_RUNNING & 0xFF, StandIns.RunProgram(""));
                    Assert.False(first.HasExited);
                }
                finally
                {
                    first.Kill();
                }
            }
        }
    }
}
