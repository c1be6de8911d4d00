// Stand-in (stubs/) for the product's local security service, a host program that this
// repository does not hold. It speaks the pipe protocol of CPipeClient (src/guardxcslib) on
// 127.0.0.1:32772 and answers each command from a replies file; it does no security work of
// its own.
// The licence check stays in force: LICENSE_SET and LICENSE_ADD are refused, GET_SERIAL
// reports no full and no first licence, and -importlicense refuses the file.
//
//   guardxservice.exe [REPLIES]            (default: stubs/guardxservice/replies.txt)
//   guardxservice.exe -importlicense FILE
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace guardxservice
{
    static class Program
    {
        static readonly Encoding Utf8 = new UTF8Encoding(false);
        static string repliesFile;

        static int Main(string[] args)
        {
            if (args.Length == 2 && args[0] == "-importlicense")
            {
                string[] lines = File.ReadAllLines(args[1]);
                Console.WriteLine("guardxservice: licence of " + lines.Length + " lines in " + args[1] + " refused");
                return -1;
            }

            repliesFile = args.Length > 0 ? Path.GetFullPath(args[0])
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "stubs", "guardxservice", "replies.txt");
            TcpListener listener = new TcpListener(IPAddress.Loopback, 32772);
            listener.Start();
            Console.WriteLine("guardxservice: listening on 127.0.0.1:32772, replies from " + repliesFile);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    List<string> request;
                    while ((request = ReadRequest(stream)) != null)
                    {
                        Console.WriteLine("guardxservice: " + string.Join(" | ", request));
                        Answer(stream, request.Count > 0 ? request[0].Split(' ')[0] : "");
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>Lines up to "."; null when the connection closed.</summary>
        static List<string> ReadRequest(Stream stream)
        {
            List<string> lines = new List<string>();
            MemoryStream line = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                if (b != '\n')
                {
                    line.WriteByte((byte)b);
                    continue;
                }
                string text = Utf8.GetString(line.ToArray()).TrimEnd('\r');
                line.SetLength(0);
                if (text == ".")
                    return lines;
                lines.Add(text);
            }
            return null;
        }

        static void Answer(Stream stream, string command)
        {
            List<string> section = ReadSection(command);
            string file = null;
            StringBuilder reply = new StringBuilder();
            if (command == "LICENSE_SET" || command == "LICENSE_ADD")
                section = new List<string> { "410 licence refused" };
            else if (section == null)
                section = new List<string> { "400 unknown command" };
            else if (command == "GET_SERIAL")
            {
                section.RemoveAll(l => l.StartsWith("IS_FULL=") || l.StartsWith("IS_FIRST="));
                section.Add("IS_FULL=0");
                section.Add("IS_FIRST=0");
            }
            foreach (string line in section)
            {
                if (line.StartsWith("@file "))
                    file = Path.Combine(Path.GetDirectoryName(repliesFile), line.Substring(6).Trim());
                else
                    reply.Append(line).Append('\n');
            }
            reply.Append(".\n");
            byte[] data = file != null ? File.ReadAllBytes(file) : null;
            if (data != null)
                reply.Append(data.Length).Append('\n');
            byte[] text = Utf8.GetBytes(reply.ToString());
            stream.Write(text, 0, text.Length);
            if (data != null)
                stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        /// <summary>The lines of section [command] of the replies file, read anew each time.</summary>
        static List<string> ReadSection(string command)
        {
            List<string> section = null;
            foreach (string line in File.ReadAllLines(repliesFile, Utf8))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    if (section != null)
                        break;
                    if (line == "[" + command + "]")
                        section = new List<string>();
                }
                else if (section != null && line.Trim() != "" && !line.StartsWith("#"))
                    section.Add(line);
            }
            return section;
        }
    }
}
