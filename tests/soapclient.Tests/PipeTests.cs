using System;
using System.IO;
using guardxcslib;
using Xunit;

namespace soapclient.Tests
{
    public class PipeTests
    {
        private static string Filetime(long filetime)
        {
            return DateTime.FromFileTime(filetime).ToString("dd/MM/yyyy HH:mm:ss");
        }

        [Fact]
        public void StatusComesFromTheService()
        {
            using (StandIns.Service())
            {
                CPipeMethods pipe = new CPipeMethods();
                Assert.True(pipe.Open(".", 32772, 0));

                pipe.getGuardXStatus();

                Assert.True(pipe.status_email);
                Assert.False(pipe.status_internetdownloads);
                Assert.True(pipe.status_dialer);
                Assert.Equal("OK", pipe.stat_sysscan);
                Assert.Equal(new[] { 12, 2, 5 }, new[] { pipe.max_badid, pipe.virus_exist, pipe.virus_all });
                Assert.Equal("update.example", pipe.cytenix_host);
                Assert.Equal(Filetime(134090208000000000), pipe.last_update);
                Assert.Equal("0", pipe.next_sysscan);
                Assert.Equal("0000-0000-0000", pipe.serialnumber);
            }
        }

        [Fact]
        public void LicenceIsRefused()
        {
            using (StandIns.Service())
            {
                CPipeMethods pipe = new CPipeMethods();
                pipe.Open(".", 32772, 0);

                Assert.Equal(410, pipe.setLicense(new[] { "KEY-1", "KEY-2" }));
                Assert.False(pipe.isFulllicense());
                Assert.True(pipe.WriteSimpleCommand("LICENSE_DELETEALLFIRST"));
            }
        }

        [Fact]
        public void OnlyOneScanIsTracked()
        {
            using (StandIns.Service())
            {
                CPipeMethods pipe = new CPipeMethods();
                pipe.Open(".", 32772, 0);

                Assert.False(pipe.stopScan("Systemscan"));
                Assert.True(pipe.startScan("Systemscan", new[] { "C:\\", null }));
                Assert.False(pipe.startScan("Systemscan", null));
                Assert.True(pipe.getScanInfo("Systemscan"));
                Assert.Equal(new[] { "1", "1200", "80" }, new[] { pipe.scanstatus, pipe.filesscanned, pipe.directoriesscanned });
                Assert.True(pipe.stopScan("Systemscan"));
                Assert.False(pipe.scanning);
                // scanstatus ist noch "1": ein neuer Scan wird erst nach dem Zuruecksetzen angenommen
                Assert.False(pipe.startScan("Systemscan", null));
            }
        }

        [Fact]
        public void ListsAndFilesComeFromTheService()
        {
            string file = Path.Combine(Path.GetTempPath(), "soapclient-support.txt");
            File.Delete(file);
            using (StandIns.Service())
            {
                CPipeMethods pipe = new CPipeMethods();
                pipe.Open(".", 32772, 0);

                Assert.Equal(new[] { "Mobilfunk", "DSL-Verbindung" }, pipe.getRas());
                Assert.Equal(new[,] { { "C:\\", "DRIVE" }, { "C:\\Programme", "DIR" } }, pipe.getTreePaths("C:\\"));
                Assert.Equal("3600", pipe.getScanDuration("Systemscan"));
                pipe.getSupportFile(file);
                Assert.Equal(4099, pipe.getAppType());
            }
            Assert.Equal(File.ReadAllBytes(Path.Combine(StandIns.Root, "stubs", "guardxservice", "support.txt")), File.ReadAllBytes(file));

            // Ohne Antworten meldet der Dienst "400 unknown command" und kein LISTCOUNT
            string noReplies = Path.Combine(Path.GetTempPath(), "soapclient-noreplies.txt");
            File.WriteAllText(noReplies, "");
            using (StandIns.Service("\"" + noReplies + "\""))
            {
                CPipeMethods pipe = new CPipeMethods();
                pipe.Open(".", 32772, 0);

                Assert.Empty(pipe.getTreePaths("C:\\"));
            }
        }

        [Fact]
        public void ClosedPipeFailsQuietly()
        {
            CPipeMethods pipe = new CPipeMethods();
            Assert.False(pipe.Open(".", 32772, 500));
            Assert.False(pipe.IsOpen);

            Assert.False(pipe.WriteSimpleCommand("GET_GUARDXSTATUS"));
            Assert.Equal(0, pipe.setLicense(new[] { "KEY" }));
            Assert.Empty(pipe.getRas());
        }
    }
}
