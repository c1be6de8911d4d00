using System.IO;
using guardxcslib;
using Xunit;

namespace soapclient.Tests
{
    /// <summary>
    /// bin/soapclient.exe as a process with both stand-ins; exit codes are read modulo 256.
    /// </summary>
    public class StartTests
    {
        [Theory]
        [InlineData("OK", "", "-SILENT", AppFunctions.returnCodes.RC_ERROR_NO_FREE_ACCESSRIGHTS)]
        [InlineData("OK", "", "-SILENT -GETDEMO", -29)]
        [InlineData("NOT_AUTH", "", "-SILENT", AppFunctions.returnCodes.RC_ERROR_NOT_AUTH_FOR_SERVICE)]
        [InlineData("OK", "-paid", "-SILENT", AppFunctions.returnCodes.RC_ERROR_CANT_LICENSE)]
        public void SilentGivesExitCode(string code, string paid, string param, int expected)
        {
            using (StandIns.All(StandIns.UserFile(code, "") + " " + paid))
                Assert.Equal(expected & 0xFF, StandIns.RunProgram(param));
        }

        [Fact]
        public void SilentWithoutWebserviceIsCommonFailure()
        {
            using (StandIns.Service())
                Assert.Equal(AppFunctions.returnCodes.RC_ERROR_COMMON_FAILURE & 0xFF, StandIns.RunProgram("-SILENT"));
        }

        [Fact]
        public void SetupHandsTheLicenceToTheService()
        {
            // guardxservice.exe -importlicense lehnt ab (-1, gelesen als 255)
            using (StandIns.All(StandIns.UserFile("OK", "max@example.de") + " -paid"))
                Assert.Equal(255, StandIns.RunProgram("-SETUP"));
            Assert.False(File.Exists(Path.Combine(StandIns.Root, "tmp", "license.txt")));
        }

        [Fact]
        public void GetLicenseStoresTheTerms()
        {
            string lic = Path.Combine(StandIns.Root, "tmp", "lic.txt");
            File.Delete(lic);
            using (StandIns.All())
                Assert.Equal(0, StandIns.RunProgram("-GETLICENSE"));
            Assert.Equal(File.ReadAllText(Path.Combine(StandIns.Root, "stubs", "webservice", "agb.txt")), File.ReadAllText(lic));
        }
    }
}
