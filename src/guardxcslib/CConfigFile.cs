using System;
using System.Text;
using System.Xml;

namespace guardxcslib
{
	/// <summary>
	/// Konfigurationsdatei des Service (Benutzer- oder Produktdatei), über die Pipe geholt.
	/// Der Konstruktor wirft nie; fehlt das Dokument, wirft erst ReadValueUTF8.
	/// </summary>
	internal class CConfigFile
	{
		private XmlDocument document = new XmlDocument();

		public CConfigFile(CPipeClient pipeClient, bool userFile, bool productFile)
		{
			int return_val = 0;
			string return_txt = "";
			string line = "";
			StringBuilder xml = new StringBuilder();

			try
			{
				// send command
				pipeClient.WriteCommand("GET_CONFIGFILE");
				pipeClient.WriteSettingBool("USERFILE", userFile);
				pipeClient.WriteSettingBool("PRODUCTFILE", productFile);
				pipeClient.WriteEndStream();

				if (!pipeClient.ReadReturnValue(ref return_val, ref return_txt))
					return;

				pipeClient.ReadLine(ref line);
				while (line != ".")
				{
					xml.AppendLine(line);
					pipeClient.ReadLine(ref line);
				}

				if (return_val == AppFunctions.ReturnCode.OK)
					document.LoadXml(xml.ToString());
			}
			catch
			{
				document = new XmlDocument();
			}
		}

		/// <summary>
		/// Text des Knotens unter dem Pfad, z.B. "product/producttype"
		/// </summary>
		public string ReadValueUTF8(string path)
		{
			XmlNode node = document.SelectSingleNode(path);
			if (node == null)
				throw new ArgumentException("no value for " + path);
			return node.InnerText;
		}
	}
}
