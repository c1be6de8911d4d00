/*
 * Static helpers for the UI. They turn packed version numbers, long paths, seconds, timestamps and
 * FILETIME values into display strings, most with German unit words. A combo box DropDown handler
 * widens its list to fit the items, and a layout helper places a box of given size inside a
 * rectangle. Parse failures are caught in each converter and turned into a fallback string instead
 * of an exception. CPipeMethods.getGuardXStatus uses convertFiletimeToString for its timestamps.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace guardxcslib
{
	internal class CStaticFunctions
	{
		public CStaticFunctions()
		{
		}

		#region Read & Convert
		/// <summary>
		/// Decodes major*1000000 + minor*1000 + build, e.g. 2003015 gives "2.3.15". A value of 0
		/// gives "", and non-numeric input gives "0".
		/// </summary>
		public static string ConvertVersionNumberBack(string strVerNumber)
		{
			string retstr;
			
			try
			{
				int ver = Convert.ToInt32(strVerNumber);
				
				if (ver == 0)
				{
					retstr = "";
				}
				else
				{
					retstr = Convert.ToString((ver / 1000000))+"."+Convert.ToString(((ver / 1000) % 1000))+"."+Convert.ToString((ver % 1000));
				}
			}
			catch
			{
				retstr = "0";
			}

			return retstr;
		}

		/// <summary>
		/// Keeps everything up to the first backslash found from index 4 (so a leading "C:\" is
		/// skipped), then "...", then the last folder and the file name. For example
		/// "C:\Users\x\...\dir\file.txt" becomes "C:\Users\...\dir\file.txt".
		/// </summary>
		public static string shortPath(string path)
		{
			if (path.Length > 100)	// shorten path to avoid UI crushing
			{
				string tmp = path;
				int index = tmp.IndexOf("\\", 4);
				tmp = tmp.Remove(index+1, tmp.Length - (index+1));

				string tmp2 = path;
				int index2 = tmp2.LastIndexOf("\\");
				string tmp3 = tmp2.Remove(index2, tmp2.Length - index2);
				index2 = tmp3.LastIndexOf("\\");
				tmp2 = tmp2.Remove(0, index2);

				return tmp + "..." + tmp2;
			}
			else
			{
				return path;
			}
		}

		/// <summary>
		/// Convert a string to a DateTime string in the format of the current culture
		/// </summary>
		/// <param name="stringdatetime">the date and time to convert</param>
		public static string convertStringToDateTimeString(string stringdatetime)
		{
			DateTime date = new DateTime();

			try
			{
				// If parsing fails the input is returned unchanged; otherwise it is reformatted in
				// the current culture.
				date = Convert.ToDateTime(stringdatetime);
				stringdatetime = Convert.ToString(date);
			}
			catch
			{}

			return stringdatetime;
		}
		#endregion

		#region Convert Functions
		/// <summary>
		/// The input is whole seconds, for example 93784 gives "1 Tage 2 Stunden". Bad or
		/// overflowing input gives the empty string.
		/// </summary>
		public static string convertSecToDurationString(string sekunden)
		{
			int ticksek;
			int ticktag;
			int tickstd;
			int tickmin;
			int ticksec;
			
			string duration;

			try
			{
				ticksek = Convert.ToInt32(sekunden);
				
				ticktag = ticksek / 86400;
				// tickstd is the total number of hours, not hours within a day, which is why the
				// day branch applies % 24. For example 3725 gives 1 hour, (3725-3600)/60 = 2
				// minutes and 5 seconds, so "1 Stunden 2 Minuten".
				tickstd = ticksek / 3600;
				tickmin = (ticksek-tickstd*3600)/60;
				ticksec = (ticksek-tickstd*3600-tickmin*60);

				if (ticktag > 0)
				{
					duration = ticktag+" Tage "+(tickstd % 24)+" Stunden";
				}
				else if (tickstd > 0)
				{
					duration = tickstd+" Stunden "+tickmin+" Minuten";
				}
				else
				{
					duration = tickmin+" Minuten "+ticksec+" Sekunden";
				}
			}
			catch
			{
				duration = "";
			}
						
			return duration;
		}


		/// <summary>
		/// strShort always gets a value, and strLong differs from it only in the one-to-two day and
		/// one-to-two hour bands. For example, 1600 minutes gives short "1 Tag" and long "1 Tag 2
		/// Stunden". A future time gives a negative dif and "0 Minuten", and an unparsable time
		/// leaves both strings empty.
		/// </summary>
		public static void getTimeSinceLastAction(string actionDateTime, ref string strShort, ref string strLong)
		{	
			// getting Minutes since last check in short and long variant
			strLong = "";
			
			try
			{
				long dif = Convert.ToInt64((DateTime.Now - Convert.ToDateTime(actionDateTime)).TotalSeconds) / 60;
				
				if (dif >= 2880)			// > 2 Tage
				{
					strShort = Convert.ToString(dif/1440) + " Tage";
				}
				else if (dif >= 1440)		// 1 Tag - 2 Tage
				{
					strShort = "1 Tag";
					if (dif >= 1560)		// also >= 120 Minuten
					{
						strLong = "1 Tag " + Convert.ToString((dif-1440)/60) + " Stunden";
					}
				}
				else if (dif >= 120)		// 2 Stunden - 1 Tag
				{
					strShort = Convert.ToString(dif/60) + " Stunden";
				}
				else if (dif >= 60)			// 1 Stunde - 2 Stunden
				{
					strShort = "1 Stunde";
					if (dif > 61)			// also > 60 Minuten
					{
						strLong = "1 Stunde " + Convert.ToString(dif-60) + " Minuten";
					}
				}
				else if (dif >= 2)			// letzte Minuten
				{
					strShort = Convert.ToString(dif) + " Minuten";
				}
				else if (dif >= 1)
				{
					strShort = "1 Minute";
				}
				else
				{
					strShort = "0 Minuten";
				}
			}
			catch
			{
				strShort = "";
			} // from trycatch

			if (strLong == "")		// if (strLong is empty) set strLong to sthe same value as strShort
			{
				strLong = strShort;
			}
		}


		public static string getTimeToNextAction(string actionDateTime)
		{
			// getting Minutes until next action (special problem: 0 minutes until)
			string tmp;
			
			try
			{
				// The thresholds are strict, so 60 seconds or less, or a time already past, gives
				// "0 Minuten". For example 90000 s gives "1 Tage 1 Stunden" and 200000 s gives "2
				// Tagen 7 Stunden".
				int tickToGo = Convert.ToInt32((Convert.ToDateTime(actionDateTime) - DateTime.Now).TotalSeconds);

				if (tickToGo > 86400)
				{
					if (tickToGo < 172800)
					{
						tmp = Convert.ToString(tickToGo/86400) + " Tage " + ((tickToGo % 86400) / 3600) + " Stunden";
					}
					else
					{
						tmp = Convert.ToString(tickToGo/86400) + " Tagen " + ((tickToGo % 86400) / 3600) + " Stunden";
					}
				}
				else if (tickToGo > 3600)
				{
					if (tickToGo < 7200)
					{
						tmp = Convert.ToString(tickToGo / 3600) + " Stunde";
					}
					else
					{
						tmp = Convert.ToString(tickToGo / 3600) + " Stunden";
					}
				}
				else if (tickToGo > 60)
				{
					if (tickToGo < 120)
					{
						tmp = Convert.ToString(tickToGo / 60) + " Minute";
					}
					else	
					{
						tmp = Convert.ToString(tickToGo / 60) + " Minuten";
					}
				}
				else
				{
					tmp = "0 Minuten";
				}

			} // from try
			
			catch
			{
				tmp = "";
			}		// from catch

			return tmp;
		}


		
		/// <summary>
		/// datetime is a 64-bit FILETIME count of 100 ns ticks since 1601, read as local time or
		/// UTC. "0" is returned as it is and invalid input gives "0". The "/" in the format is
		/// replaced by the culture's date separator.
		/// </summary>
		public static string convertFiletimeToString(string datetime, bool localtime)
		{
			DateTime v_datetime = new DateTime();
			string tmp;
			
			if (datetime != "0")
			{
				try 
				{
					if (localtime)
					{
						v_datetime = DateTime.FromFileTime(Convert.ToInt64(datetime));
					}
					else
					{
						v_datetime = DateTime.FromFileTimeUtc(Convert.ToInt64(datetime));
					}
				
					tmp = v_datetime.ToString("dd/MM/yyyy HH:mm:ss");
				}
				catch
				{
					tmp = "0";
				}
			}
			else
			{
				return datetime;
			}
			
			return tmp;	
		}



		#endregion

		#region Autowidth Combobox Function
		/// <summary>
		/// Attach to a ComboBox DropDown event. The width only grows, to the widest item plus the
		/// scrollbar width when there are more items than MaxDropDownItems. Every item must be a
		/// string, because the foreach casts each one.
		/// </summary>
		public static void AdjustWidthComboBox_DropDown(object sender, System.EventArgs e) 
		{
			ComboBox senderComboBox = (ComboBox)sender;
			int width = senderComboBox.DropDownWidth - 5;
			Graphics g = senderComboBox.CreateGraphics();
			Font font = senderComboBox.Font;
			int vertScrollBarWidth = (senderComboBox.Items.Count > senderComboBox.MaxDropDownItems) ? SystemInformation.VerticalScrollBarWidth : 0;

			foreach (string s in ((ComboBox)sender).Items)
			{
				int newWidth = (int)g.MeasureString(s, font).Width + vertScrollBarWidth;
				if (width < newWidth) width = newWidth;
			}
			g.Dispose();
			senderComboBox.DropDownWidth = width + 5;
		}
		#endregion

		#region Calculate Paintgrid
		/// <summary>
		/// Places an nWidth x nHeight box in rect with a 5-pixel margin from the chosen edges, then
		/// offsets the result by rect.Left/Top. For example, for rect 100x40 at (10,20), a 30x10
		/// box and MiddleCenter with no padding gives X=35+10=45 and Y=15+20=35. Middle rows ignore
		/// vertical padding.
		/// </summary>
		public static Point Calculate_LeftEdgeTopEdge(ContentAlignment Alignment, Rectangle rect, int nWidth, int nHeight, Padding padding)
		{
			Point loc = new Point(0,0);
			switch (Alignment)
			{
				case ContentAlignment.BottomCenter:
					loc.X= ((rect.Width - nWidth)/2) +padding.Left - padding.Right;
					loc.Y=rect.Height - nHeight - 5 - padding.Bottom ;
					break;
				case ContentAlignment.BottomLeft:
					loc.X= 5 + padding.Left;
					loc.Y=rect.Height - nHeight - 5 - padding.Bottom ;
					break;
				case ContentAlignment.BottomRight:
					loc.X= rect.Width - nWidth - 5 - padding.Right;
					loc.Y=rect.Height - nHeight - 5 - padding.Bottom ;
					break;
				case ContentAlignment.MiddleCenter:
					loc.X= ((rect.Width - nWidth)/2) +padding.Left - padding.Right;
					loc.Y=((rect.Height - nHeight)/2);
					break;
				case ContentAlignment.MiddleLeft:
					loc.X= 5 + padding.Left;
					loc.Y=((rect.Height - nHeight)/2);
					break;
				case ContentAlignment.MiddleRight:
					loc.X= rect.Width - nWidth - 5 - padding.Right;
					loc.Y=((rect.Height - nHeight)/2);
					break;
				case ContentAlignment.TopCenter:
					loc.X= ((rect.Width - nWidth)/2) +padding.Left - padding.Right;
					loc.Y=5 + padding.Top;
					break;
				case ContentAlignment.TopLeft:
					loc.X=5 + padding.Left;
					loc.Y=5 + padding.Top;
					break;
				case ContentAlignment.TopRight:
					loc.X= rect.Width - nWidth - 5 - padding.Right;
					loc.Y=5 + padding.Top;
					break;
				
			}
			loc.X +=rect.Left;
			loc.Y +=rect.Top;
			return loc;
		}
		#endregion
	}
}
