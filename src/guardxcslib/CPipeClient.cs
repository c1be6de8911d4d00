using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace guardxcslib
{
	/// <summary>
	/// Verbindung zum Service über TCP, zeilenweise. Eine Anfrage besteht aus dem Befehl, optionalen
	/// Zeilen und dem Endezeichen ".". Die Antwort besteht aus einer Statuszeile "NNN Text", einem
	/// Block von Zeilen bis "." und, bei einigen Befehlen, einem Binärteil (Zeile mit der Länge,
	/// dann die Bytes). Ist die Verbindung zu oder abgerissen, schreiben alle Methoden nichts und
	/// alle Lesemethoden schlagen still fehl.
	/// </summary>
	public class CPipeClient
	{
		private TcpClient client = null;
		private NetworkStream stream = null;
		private MemoryStream request = new MemoryStream();
		private byte[] buffer = new byte[4096];
		private int bufferPos = 0;
		private int bufferLen = 0;
		private Encoding encoding = Encoding.Default;
		private Dictionary<string, string> hashData = new Dictionary<string, string>();

		#region Open
		/// <summary>
		/// "." ist dieser Rechner, timeout in ms (0 = Vorgabe des Sockets)
		/// </summary>
		public bool Open(string server, int port, int timeout)
		{
			Close();
			try
			{
				client = new TcpClient();
				IAsyncResult ar = client.BeginConnect(server == "." ? "127.0.0.1" : server, port, null, null);
				if (!ar.AsyncWaitHandle.WaitOne(timeout > 0 ? timeout : System.Threading.Timeout.Infinite))
				{
					Close();
					return false;
				}
				client.EndConnect(ar);
				client.ReceiveTimeout = timeout;
				client.SendTimeout = timeout;
				stream = client.GetStream();
				return true;
			}
			catch
			{
				Close();
				return false;
			}
		}

		private void Close()
		{
			if (client != null)
				client.Close();
			client = null;
			stream = null;
			bufferPos = bufferLen = 0;
		}

		public bool IsOpen
		{
			get { return stream != null; }
		}
		#endregion

		#region Write
		private void Write(string line, Encoding enc)
		{
			if (!IsOpen)
				return;
			byte[] data = enc.GetBytes(line + "\n");
			request.Write(data, 0, data.Length);
		}

		public void WriteCommand(string strCommand)
		{
			Write(strCommand, encoding);
		}

		public void WriteSetting(string strKey, string strValue)
		{
			Write(strKey + "=" + strValue, encoding);
		}

		public void WriteSettingBool(string strKey, bool bValue)
		{
			Write(strKey + "=" + (bValue ? "1" : "0"), encoding);
		}

		public void WriteLine(string strLine)
		{
			Write(strLine, encoding);
		}

		/// <summary>
		/// Schreibt die Zeile UTF-8 kodiert (Pfade)
		/// </summary>
		public void WriteLineUC(string strLine)
		{
			Write(strLine, Encoding.UTF8);
		}

		public void WriteEndStream()
		{
			Write(".", encoding);
			if (!IsOpen)
				return;
			try
			{
				stream.Write(request.GetBuffer(), 0, (int)request.Length);
				stream.Flush();
			}
			catch
			{
				Close();
			}
			finally
			{
				request.SetLength(0);
			}
		}
		#endregion

		#region Read
		private int ReadByte()
		{
			if (bufferPos == bufferLen)
			{
				if (!IsOpen)
					return -1;
				try
				{
					bufferLen = stream.Read(buffer, 0, buffer.Length);
				}
				catch
				{
					bufferLen = 0;
				}
				bufferPos = 0;
				if (bufferLen <= 0)
				{
					Close();
					return -1;
				}
			}
			return buffer[bufferPos++];
		}

		/// <summary>
		/// Liest eine Zeile ohne Zeilenende, null wenn die Verbindung zu ist
		/// </summary>
		private string ReadRawLine()
		{
			MemoryStream line = new MemoryStream();
			int b;
			while ((b = ReadByte()) != '\n')
			{
				if (b < 0)
					return null;
				line.WriteByte((byte)b);
			}
			string text = encoding.GetString(line.ToArray());
			return text.EndsWith("\r") ? text.Substring(0, text.Length - 1) : text;
		}

		/// <summary>
		/// Liest eine Zeile, "." wenn nichts mehr kommt
		/// </summary>
		public void ReadLine(ref string strLine)
		{
			strLine = ReadRawLine() ?? ".";
		}

		/// <summary>
		/// Liest die Statuszeile "NNN Text"
		/// </summary>
		public bool ReadReturnValue(ref int nValue, ref string strText)
		{
			string line = ReadRawLine();
			if (line == null)
				return false;
			int space = line.IndexOf(' ');
			int.TryParse(space < 0 ? line : line.Substring(0, space), out nValue);
			strText = space < 0 ? "" : line.Substring(space + 1);
			return true;
		}

		/// <summary>
		/// Liest den Block bis "." als KEY=VALUE in die Tabelle
		/// </summary>
		public void ReadTextData()
		{
			string line;
			hashData.Clear();
			while ((line = ReadRawLine()) != null && line != ".")
			{
				int pos = line.IndexOf('=');
				if (pos < 0)
					hashData[line] = "";
				else
					hashData[line.Substring(0, pos)] = line.Substring(pos + 1);
			}
		}

		public string GetHashValue(string strKey)
		{
			string value;
			return hashData.TryGetValue(strKey, out value) ? value : "";
		}

		public bool GetHashValueBool(string strKey)
		{
			string value = GetHashValue(strKey).ToUpper();
			return value == "1" || value == "TRUE";
		}

		/// <summary>
		/// Liest den Binärteil (Zeile mit der Länge, dann die Bytes) in die Datei
		/// </summary>
		public bool WriteBinaryToFile(string strPath)
		{
			long length;
			if (!long.TryParse(ReadRawLine(), out length))
				return false;
			try
			{
				using (FileStream file = File.Create(strPath))
				{
					for (long i = 0; i < length; i++)
					{
						int b = ReadByte();
						if (b < 0)
							return false;
						file.WriteByte((byte)b);
					}
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
		#endregion
	}
}
