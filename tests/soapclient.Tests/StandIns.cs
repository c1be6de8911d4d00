using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace soapclient.Tests
{
    /// <summary>
    /// Starts the stand-ins of stubs/ (built into bin/) for one test and stops them again.
    /// </summary>
    public sealed class StandIns : IDisposable
    {
        public static readonly string Root = FindRoot();
        private readonly Process[] processes;

        private StandIns(params Process[] processes)
        {
            this.processes = processes;
        }

        private static readonly System.Collections.Generic.List<string> commands = new System.Collections.Generic.List<string>();

        public static StandIns Service(string replies = null)
        {
            return new StandIns(Start("guardxservice.exe", 32772, replies));
        }

        /// <summary>Waits until the service stand-in has printed that it got the command.</summary>
        public static void WaitForCommand(string command)
        {
            for (int i = 0; i < 300; i++)
            {
                lock (commands)
                    if (commands.Exists(c => c.EndsWith(": " + command)))
                        return;
                Thread.Sleep(100);
            }
        }

        public static StandIns All(string webserviceArgs = "")
        {
            return new StandIns(Start("guardxservice.exe", 32772, null), Start("webservice.exe", 18091, webserviceArgs));
        }

        /// <summary>A copy of stubs/webservice/user.xml with another code and e-mail, for the web-service stand-in.</summary>
        public static string UserFile(string code, string email)
        {
            string user = File.ReadAllText(Path.Combine(Root, "stubs", "webservice", "user.xml"))
                .Replace("<code>OK</code>", "<code>" + code + "</code>")
                .Replace("<email></email>", "<email>" + email + "</email>");
            string path = Path.Combine(Path.GetTempPath(), "soapclient-user.xml");
            File.WriteAllText(path, user);
            return "\"" + path + "\"";
        }

        public static Process Start(string exe, int port, string args)
        {
            Process process = Mono(Path.Combine(Root, "bin", exe), args);
            lock (commands)
                commands.Clear();
            process.OutputDataReceived += (sender, e) => { lock (commands) if (e.Data != null) commands.Add(e.Data); };
            process.BeginOutputReadLine();
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    return process;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            process.Kill();
            throw new InvalidOperationException(exe + " does not answer on port " + port);
        }

        /// <summary>Starts bin/soapclient.exe as its users do: from the root, with MONO_IOMAP and the proxy.</summary>
        public static Process StartProgram(string args)
        {
            Directory.CreateDirectory(Path.Combine(Root, "tmp"));
            return Mono(Path.Combine(Root, "bin", "soapclient.exe"), args);
        }

        /// <summary>Runs bin/soapclient.exe and returns its exit code (0-255).</summary>
        public static int RunProgram(string args)
        {
            Process process = StartProgram(args);
            Assert.True(process.WaitForExit(60000), "soapclient.exe did not end");
            return process.ExitCode;
        }

        private static Process Mono(string exe, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.WorkingDirectory = Root;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:18091";
            return Process.Start(psi);
        }

        public void Dispose()
        {
            foreach (Process process in processes)
            {
                if (!process.HasExited)
                    process.Kill();
                process.WaitForExit();
            }
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "soapclient.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }
    }
}
