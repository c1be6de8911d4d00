// Stand-in (stubs/) for the operator's client web service (sign-in and billing), which
// cannot be had here. It listens on 127.0.0.1:18091 and is reached as the HTTP proxy
// (http_proxy=http://127.0.0.1:18091), so it answers whatever host a request names. It
// answers the SOAP calls of src/Reference.cs from a user file read at each request, and a
// GET of the user's agb address with agb.txt. It answers unpaid: userStatus NONE, and
// addService FAILED. Only a test may start it with -paid.
//
//   webservice.exe [USER] [-paid]          (default: stubs/webservice/user.xml)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Xml;

namespace webservice
{
    static class Program
    {
        const string Namespace = "urn:MSAV_Client_Webservice";
        const string PaidLicenseKey = "MSAVALL-0001\nMSAVALL-0002";
        static readonly Encoding Utf8 = new UTF8Encoding(false);
        static string folder;
        static string userFile;
        static bool paid;
        static string savedEmail;

        static void Main(string[] args)
        {
            folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "stubs", "webservice");
            userFile = Path.Combine(folder, "user.xml");
            foreach (string arg in args)
            {
                if (arg == "-paid")
                    paid = true;
                else
                    userFile = Path.GetFullPath(arg);
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, 18091);
            listener.Start();
            Console.WriteLine("webservice: listening on 127.0.0.1:18091, user from " + userFile + (paid ? " (paid)" : ""));
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        Serve(client.GetStream());
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("webservice: " + e.Message);
                    }
                }
            }
        }

        static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                line.Append((char)b);
            return line.ToString().TrimEnd('\r');
        }

        static void Serve(NetworkStream stream)
        {
            string[] requestLine = ReadLine(stream).Split(' ');
            if (requestLine.Length < 2)
                return;
            int length = 0;
            string header;
            while ((header = ReadLine(stream)) != "")
            {
                if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(header.Substring(15).Trim());
                else if (header.StartsWith("Expect:", StringComparison.OrdinalIgnoreCase))
                    Send(stream, "HTTP/1.1 100 Continue\r\n\r\n");
            }
            byte[] body = new byte[length];
            for (int read = 0; read < length; )
                read += stream.Read(body, read, length - read);

            XmlDocument user = new XmlDocument();
            user.Load(userFile);
            if (requestLine[0] == "GET")
            {
                Console.WriteLine("webservice: GET " + requestLine[1]);
                if (requestLine[1] == Value(user, "agb"))
                    Reply(stream, "200 OK", "text/plain", File.ReadAllBytes(Path.Combine(folder, "agb.txt")));
                else
                    Reply(stream, "404 Not Found", "text/plain", Utf8.GetBytes("not found"));
                return;
            }

            XmlDocument request = new XmlDocument();
            request.Load(new MemoryStream(body));
            XmlElement call = (XmlElement)request.SelectSingleNode("//*[local-name()='Body']/*");
            Console.WriteLine(("webservice: " + call.LocalName + " " + call.InnerText).Trim());
            Reply(stream, "200 OK", "text/xml; charset=utf-8", Utf8.GetBytes(Envelope(call.LocalName, Answer(user, call))));
        }

        static string Answer(XmlDocument user, XmlElement call)
        {
            if (call.LocalName == "identifyUser")
            {
                string email = savedEmail ?? Value(user, "email");
                XmlNode tarifList = user.SelectSingleNode("/user/tarifList");
                return Element("code", Value(user, "code"))
                    + Element("userStatus", paid ? "MSAVALL" : "NONE")
                    + (email != "" ? Element("email", email) : "")
                    + Element("licenseKey", paid ? PaidLicenseKey : "")
                    + Element("agb", Value(user, "agb"))
                    + Element("errorMessage", Value(user, "errorMessage"))
                    + "<tarifList>" + (paid || tarifList == null ? "" : tarifList.InnerXml) + "</tarifList>";
            }
            if (call.LocalName == "addService")
            {
                if (paid)
                    return Element("code", "OK") + Element("licenseKey", PaidLicenseKey);
                return Element("code", "FAILED") + Element("errorMessage", "not paid");
            }
            if (call.LocalName == "setEmail")
            {
                savedEmail = call.SelectSingleNode("*[local-name()='email']").InnerText;
                return Element("code", "OK");
            }
            return Element("code", "FAILED") + Element("errorMessage", "unknown call " + call.LocalName);
        }

        static string Value(XmlDocument user, string name)
        {
            XmlNode node = user.SelectSingleNode("/user/" + name);
            return node == null ? "" : node.InnerText.Trim();
        }

        static string Element(string name, string value)
        {
            return "<" + name + ">" + SecurityElement.Escape(value) + "</" + name + ">";
        }

        static string Envelope(string call, string content)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<" + call + "Response xmlns=\"" + Namespace + "\"><" + call + "Return>" + content
                + "</" + call + "Return></" + call + "Response></soap:Body></soap:Envelope>";
        }

        static void Reply(Stream stream, string status, string type, byte[] body)
        {
            Send(stream, "HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length
                + "\r\nConnection: close\r\n\r\n");
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        static void Send(Stream stream, string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }
    }
}
