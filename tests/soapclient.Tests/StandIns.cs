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

        public static StandIns Service(string replies = null)
        {
            return new StandIns(Start("guardxservice.exe", 32772, replies));
        }

        public static StandIns All(string webserviceArgs = "")
        {
            return new StandIns(Start("guardxservice.exe", 32772, null), Start("webservice.exe", 18091, webserviceArgs));
        }

        public static Process Start(string exe, int port, string args)
        {
            Process process = Mono(Path.Combine(Root, "bin", exe), args);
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

        /// <summary>Runs bin/soapclient.exe as its users do and returns its exit code (0-255).</summary>
        public static int RunProgram(string args)
        {
            Directory.CreateDirectory(Path.Combine(Root, "tmp"));
            Process process = Mono(Path.Combine(Root, "bin", "soapclient.exe"), args);
            Assert.True(process.WaitForExit(60000), "soapclient.exe did not end");
            return process.ExitCode;
        }

        private static Process Mono(string exe, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + args);
            psi.UseShellExecute = false;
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
