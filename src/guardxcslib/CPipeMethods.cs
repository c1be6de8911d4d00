/*
 * Sends commands to a pipe server and turns its replies into fields, arrays and results. Every
 * call follows one exchange: a command word, optional settings or lines, an end marker, then the
 * return value, the text data, and lookups of named keys in that reply. Scan, status and license
 * requests share this pattern. Success means the status equals AppFunctions.ReturnCode.OK, except
 * in the license checks, which compare with 100. The public fields cache the last status and
 * single-scan replies, and startScan, stopScan and getScanInfo read and write the scanning and
 * scanstatus flags.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace guardxcslib
{
    public class CPipeMethods : CPipeClient 
    {
        #region var

		// General Settings
		public bool		status_email			= false;
		public bool		status_livescan			= false;
        public bool     status_internetdownloads= false;
		public bool		status_spyware			= false;
        public bool     status_dialer           = false;
        public bool     status_autoup           = false;
        public bool     running_update          = false;
        public bool     running_scan            = false;
		public bool		stat_update				= false;
        public int      max_badid               = 0;
        public int      virus_exist             = 0;
        public int      virus_all               = 0;
		public string	cytenix_host				= "";
		public bool		stat_infected			= false;
		public string	stat_scanold			= "";
		public string	stat_watch				= "";
		public string	stat_sysscan			= "";
		public string	last_update				= "";
		public string	next_update				= "";
		public string	last_sysscan			= "";
		public string	next_sysscan			= "";
		public string	ver_service				= "";
		public string	ver_update				= "";
		public string	ver_t3					= "";
		public string	ver_vdb					= "";
        public string	ver_vdb_date            = "";
		public string	main_path				= "";
		public string	serialnumber			= "";

		// Scan
		public bool		scanning				= false;
		public string	scanstatus				= "";
		public string	scanstarted				= "";
		public string	currentscanpath			= "";
		public string	filesscanned			= "";
		public string	directoriesscanned		= "";
		public string	virusfound				= "";			
		public string	filescounted			= "";
		public string	scanfinished			= "";
        #endregion

        #region WriteCommand
		/// <summary>
		/// return_val starts at 0, so if no return value is read the result depends on whether 0
		/// equals ReturnCode.OK. The text data is read only when ReadReturnValue reports success.
		/// </summary>
		public bool WriteSimpleCommand(string strCommand)
		{
			int		return_val = 0;
			string	return_txt = "";

			// send command
			this.WriteCommand(strCommand);
			this.WriteEndStream();
			
			
			if (this.ReadReturnValue(ref return_val, ref return_txt))
				this.ReadTextData();
			
			return return_val == AppFunctions.ReturnCode.OK;
		}

		public void getGuardXStatus()
		{
			// Splitting CYTENIX_HOST on ':' keeps only the part before the first colon, e.g.
			// "host:8080" gives "host".
			char[] splitter = new char[] {':'};
			string[] tab_cytenix_host;
			
			if (this.WriteSimpleCommand("GET_GUARDXSTATUS"))
			{
				status_email = this.GetHashValueBool("EMAILSCAN_STATUS");
				status_livescan = this.GetHashValueBool("LIVESCAN_STATUS");
				status_internetdownloads = this.GetHashValueBool("INTERNETDOWNLOADS_STATUS");
				status_dialer = this.GetHashValueBool("DIALER_STATUS");
				status_spyware = this.GetHashValueBool("SPYWARE_STATUS");
				status_autoup = this.GetHashValueBool("AUTOUPDATE_STATUS");
                running_update = this.GetHashValueBool("UPDATE_RUNNING");
                running_scan = this.GetHashValueBool("SCAN_RUNNING");
				stat_update = this.GetHashValueBool("STAT_UPDATE");

				stat_scanold = this.GetHashValue("STAT_SCANOLD");
				stat_watch = this.GetHashValue("STAT_WATCH");
				// The scan state and status strings are upper-cased here, so callers can compare
				// them against upper-case values.
				stat_sysscan = this.GetHashValue("STAT_SYSSCAN").ToUpper();
				stat_infected = this.GetHashValueBool("STAT_INFECTED");

                // These conversions are not wrapped in try/catch, so a non-numeric value makes
                // this method throw to the caller.
                max_badid = Convert.ToInt32(this.GetHashValue("MAXBADID").ToUpper());
                virus_exist = Convert.ToInt32(this.GetHashValue("BADLIST_EXIST").ToUpper());
                virus_all = Convert.ToInt32(this.GetHashValue("BADLIST_ALL").ToUpper());

				tab_cytenix_host = this.GetHashValue("CYTENIX_HOST").Split(splitter);
				cytenix_host = tab_cytenix_host[0];

                // The timestamps arrive as FILETIME numbers; "0" passes through unchanged, and a
                // value that cannot be converted becomes "0".
                last_update = CStaticFunctions.convertFiletimeToString(this.GetHashValue("UPDATE_LAST"), true);
                next_update = CStaticFunctions.convertFiletimeToString(this.GetHashValue("UPDATE_NEXT"), true);
                last_sysscan = CStaticFunctions.convertFiletimeToString(this.GetHashValue("SYSSCAN_LAST"), true);
                next_sysscan = CStaticFunctions.convertFiletimeToString(this.GetHashValue("SYSSCAN_NEXT"), true);

                ver_service = this.GetHashValue("VER_SERVICE");
				ver_update = this.GetHashValue("VER_UPDATE");
				ver_t3 = this.GetHashValue("VER_T3");
				ver_vdb = this.GetHashValue("VER_VDB");
				ver_vdb_date = this.GetHashValue("VER_VDB_DATE");

				main_path = this.GetHashValue("MAIN_PATH");
				serialnumber = this.GetHashValue("SERIAL");
			}
			else
			{
				// Only these flags are cleared on failure.
				status_email = false;
				status_livescan = false;
                status_internetdownloads = false;
				status_spyware = false;
                status_dialer = false;
                status_autoup = false;
            }
		}
        #endregion

        /// <summary>
        /// Returns 0 both when the command fails and when APPTYPE is not a number.
        /// </summary>
        public int getAppType()
        {
            if (this.WriteSimpleCommand("GET_APPTYPE"))
            {
                try
                {
                    return Convert.ToInt32(this.GetHashValue("APPTYPE"));
                }
                catch
                {
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// The same German error message is shown whether the command fails or the file cannot be
        /// written to path.
        /// </summary>
        public void getSupportFile(string path)
        {
            if (this.WriteSimpleCommand("GET_SUPPORTFILE"))
            {
                if (!this.WriteBinaryToFile(path))
                {
                    MessageBox.Show("Support-File konnte nicht gespeichert werden!", "Error");
                }
            }
            else
            {
                MessageBox.Show("Support-File konnte nicht gespeichert werden!", "Error");
            }
        }


        /// <summary>
        /// The reply is a list of lines ended by a line holding just ".". One line is always read
        /// after the return value, but the loop runs only on OK, so a failure returns an empty
        /// array.
        /// </summary>
        public string[] getRas()
        {
            List<string> list = new System.Collections.Generic.List<string>();
            
            string tmp = "";
            int return_val = 0;
            string return_txt = "";

            
            // send command
            this.WriteCommand("GET_RASNAMES");
            this.WriteEndStream();


            this.ReadReturnValue(ref return_val, ref return_txt);
            this.ReadLine(ref tmp);

            if (return_val == AppFunctions.ReturnCode.OK)
            {
                while (tmp != ".")
                {
                    list.Add(tmp);
                    this.ReadLine(ref tmp);
                }
            }

            return list.ToArray();
        }


        /// <summary>
        /// Refuses to start while a scan is marked running or while any scan status is recorded.
        /// Non-null paths are sent one per line after the profile name, and null entries are
        /// skipped.
        /// </summary>
        public bool startScan(string profil, string[] paths)
		{
			int return_val = 0;
			string return_txt = "";

            if (scanning || scanstatus != "")
            {
                return false;
            }
			
			// send command
			this.WriteCommand("START_SCAN " + profil);
			if (paths != null)
			{
				for (int i = 0; i < paths.Length; i++)
				{
					if (paths[i] != null)
						this.WriteLineUC(paths[i]);
				}
			}
			this.WriteEndStream();

			
			this.ReadReturnValue(ref return_val, ref return_txt);
			this.ReadTextData();
			
			if (return_val == AppFunctions.ReturnCode.OK)
			{
				// Set only on OK, so stopScan can later act on this scan.
				scanning = true;
				return true;
			}
			else
			{
				return false;
			}
		}




        /// <summary>
        /// Same request as startScan, but without the state checks and without touching scanning,
        /// so several profiles can be started one after another.
        /// </summary>
        public bool startMultiScan(string profil, string[] paths)
        {
            int return_val = 0;
            string return_txt = "";


            // send command
            this.WriteCommand("START_SCAN " + profil);
            if (paths != null)
            {
                for (int i = 0; i < paths.Length; i++)
                {
                    if (paths[i] != null)
                        this.WriteLineUC(paths[i]);
                }
            }
            this.WriteEndStream();


            this.ReadReturnValue(ref return_val, ref return_txt);
            this.ReadTextData();

            if (return_val == AppFunctions.ReturnCode.OK)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Runs only if startScan marked a scan as running and the last getScanInfo recorded status
        /// "1"; without that earlier getScanInfo call this always returns false.
        /// </summary>
        public bool stopScan(string profil)
		{
			int return_val = 0;
			string return_txt = "";
			
            if (scanning == false || scanstatus != "1")
            {
                return false;
            }

			// send command
			this.WriteCommand("STOP_SCAN");
			this.WriteSetting("NAME", profil);
			this.WriteEndStream();

			
			this.ReadReturnValue(ref return_val, ref return_txt);
			this.ReadTextData();
			
			if (return_val == AppFunctions.ReturnCode.OK)
			{
				scanning = false;
				return true;
			}
			else
			{
				return false;
			}
		}


        /// <summary>
        /// Same request as stopScan, but with no state precondition and no change to scanning.
        /// </summary>
        public bool stopMultiScan(string profil)
        {
            int return_val = 0;
            string return_txt = "";

            // send command
            this.WriteCommand("STOP_SCAN");
            this.WriteSetting("NAME", profil);
            this.WriteEndStream();


            this.ReadReturnValue(ref return_val, ref return_txt);
            this.ReadTextData();

            if (return_val == AppFunctions.ReturnCode.OK)
            {
                return true;
            }
            else
            {
                return false;
            }
        }



        /// <summary>
        /// Fields update only when the reply is OK and the previously stored scanstatus is not "0".
        /// Once a reply sets STATUS to "0", later calls return false without refreshing anything.
        /// </summary>
        public bool getScanInfo(string scanprofil)
		{
			string return_txt = "";
			int return_val = 0;

			// send command
			this.WriteCommand("GET_SCANINFO");
			this.WriteSetting("NAME", scanprofil);
			this.WriteEndStream();

			
			this.ReadReturnValue(ref return_val, ref return_txt);
			this.ReadTextData();
			
            if (return_val == AppFunctions.ReturnCode.OK && scanstatus != "0")
            {
				scanstarted			= this.GetHashValue("SCAN_STARTED");
				scanstatus			= this.GetHashValue("STATUS").ToUpper();
				currentscanpath		= this.GetHashValue("CURRENT_PATH");
				filesscanned		= this.GetHashValue("FILES_SCANNED").ToUpper();
				directoriesscanned	= this.GetHashValue("DIRECTORIES_SCANNED").ToUpper();
				virusfound			= this.GetHashValue("VIRUS_FOUND").ToUpper();
				filescounted		= this.GetHashValue("FILES_COUNTED").ToUpper();
				scanfinished		= this.GetHashValue("SCAN_FINISHED");

				return true;
			}
            else
            {
                return false;
            }
		}




        /// <summary>
        /// Returns eight slots indexed by scanInfo. On a failed reply every slot stays null, and
        /// the shared scan fields are never touched.
        /// </summary>
        public string[] getMultiScanInfo(string scanprofil)
        {
            string return_txt = "";
            string[] scaninfo = new string[8];
            int return_val = 0;

            // send command
            this.WriteCommand("GET_SCANINFO");
            this.WriteSetting("NAME", scanprofil);
            this.WriteEndStream();


            this.ReadReturnValue(ref return_val, ref return_txt);
            this.ReadTextData();

            if (return_val == AppFunctions.ReturnCode.OK)
            {
                scaninfo[(int)scanInfo.scanstarted] = this.GetHashValue("SCAN_STARTED");
                scaninfo[(int)scanInfo.scanstatus] = this.GetHashValue("STATUS").ToUpper();
                scaninfo[(int)scanInfo.currentscanpath] = this.GetHashValue("CURRENT_PATH");
                scaninfo[(int)scanInfo.filesscanned] = this.GetHashValue("FILES_SCANNED").ToUpper();
                scaninfo[(int)scanInfo.directoriesscanned] = this.GetHashValue("DIRECTORIES_SCANNED").ToUpper();
                scaninfo[(int)scanInfo.virusfound] = this.GetHashValue("VIRUS_FOUND").ToUpper();
                scaninfo[(int)scanInfo.filescounted] = this.GetHashValue("FILES_COUNTED").ToUpper();
                scaninfo[(int)scanInfo.scanfinished] = this.GetHashValue("SCAN_FINISHED");
            }

            return scaninfo;
        }






		public bool startCountFiles(string profil)
		{
			int return_val = 0;
			string return_txt = "";
			
			// send command
			this.WriteCommand("START_COUNTFILES");
			this.WriteSetting("PROFILE", profil);
			this.WriteEndStream();
			
			this.ReadReturnValue(ref return_val, ref return_txt);
			this.ReadTextData();
			
			if (return_val == AppFunctions.ReturnCode.OK)
			{
				return true;
			}
			else
			{
				return false;
			}
		}



		/// <summary>
		/// Element 0 is PROFILE_LAST and element 1 is PROFILE_NEXT; both stay null when the status
		/// is not OK.
		/// </summary>
		public string[] getScanData(string profil, string schedule)
		{
			string[] data = new string[2];
			int return_val = 0;
			string return_txt = "";

			// send command
			this.WriteCommand("GET_SCANDATA");
			this.WriteSetting("PROFILE", profil);
			this.WriteSetting("SCHEDULE", schedule);
			this.WriteEndStream();

			
			this.ReadReturnValue(ref return_val, ref return_txt);
			this.ReadTextData();
			
			if (return_val == AppFunctions.ReturnCode.OK)
			{
				data[0] = this.GetHashValue("PROFILE_LAST");
				data[1] = this.GetHashValue("PROFILE_NEXT");
			}

			return data;
		}
		
		
		/// <summary>
		/// The profile name is sent as a setting key with an empty value, and the reply holds the
		/// duration under that same key.
		/// </summary>
		public string getScanDuration(string profil)
		{
			int return_val = 0;
			string return_txt = "";
			
			// send command
			this.WriteCommand("GET_SCANDURATION");
			this.WriteSetting(profil, "");
			this.WriteEndStream();
			
			
			this.ReadReturnValue(ref return_val, ref return_txt);
			this.ReadTextData();
			
			if (return_val == AppFunctions.ReturnCode.OK)
			{
				return this.GetHashValue(profil);
			}
			else
			{
				return "";
			}
		}




        /// <summary>
        /// Sends one key per profile in a single request, and results come back in the same order.
        /// On failure every element is null, and a null profiles array throws at the foreach.
        /// </summary>
        public string[] getScanDuration(string[] profiles)
        {
            int return_val = 0;
            string return_txt = "";

            // send command
            this.WriteCommand("GET_SCANDURATION");
            foreach (string profil in profiles)
                this.WriteSetting(profil, "");
            this.WriteEndStream();


            this.ReadReturnValue(ref return_val, ref return_txt);
            this.ReadTextData();

            string[] durations = new string[profiles.Length];

            if (return_val == AppFunctions.ReturnCode.OK)
            {
                for (int i = 0; i < profiles.Length; i++)
                    durations[i] = this.GetHashValue( profiles[i] );
            }
            
            return durations;
        }



        public bool deleteScan(string profile)
        {
            int return_val = 0;
            string return_txt = "";

            // send command
            this.WriteCommand("DELETE_SCAN");
            this.WriteSetting("PROFILE", profile);
            this.WriteEndStream();


            this.ReadReturnValue(ref return_val, ref return_txt);
            this.ReadTextData();

            if (return_val == AppFunctions.ReturnCode.OK)
            {
                return true;
            }
            else
            {
                return false;
            }
        }




        /// <summary>
        /// Each entry is read as the pair PATHn and ATTRIBUTEn, with n counting up from 0.
        /// </summary>
        public string[,] getTreePaths(string path)
        {
            int list_count = 0;
            string tmp = "";
            int count = 0;
            string return_txt = "";
            int return_val = 0;
            
            
            // send command
            this.WriteCommand("GET_FILESYSTEM");
            this.WriteSetting("QUERY", path);
            this.WriteEndStream();

            this.ReadReturnValue(ref return_val, ref return_txt);
            this.ReadTextData();

            // The array size comes from LISTCOUNT, or 0 when the status is not OK. Reading stops at
            // the first empty PATHn, so more entries than LISTCOUNT would overflow the array.
            list_count = return_val == AppFunctions.ReturnCode.OK ? Convert.ToInt32(this.GetHashValue("LISTCOUNT")) : 0;
            string[,] shares = new string[list_count, 2];                        

            if (return_val == AppFunctions.ReturnCode.OK)
            {
                while (true) 
                {
                    // An empty PATHn ends the list, so entries after a gap are not read.
                    tmp = this.GetHashValue("PATH" + count);
                    if (tmp == "")
                        break;
                    else
                    {
                        shares.SetValue(tmp, count, 0);
                        shares.SetValue(this.GetHashValue("ATTRIBUTE" + count), count, 1);
                        count++;
                    }
                }
            }
            return shares;
        }



        /// <summary>
        /// Returns true only when the status is OK and the binary reply was written to path.
        /// </summary>
        public bool getBadMailFile(string path, string BadId)
        {
            int return_val = 0;
            string return_txt = "";

            // send command
            this.WriteCommand("GET_BADMAILFILE");
            this.WriteSetting("ID", BadId);
            this.WriteEndStream();

            
            this.ReadReturnValue(ref return_val, ref return_txt);
            this.ReadTextData();

            if (return_val == AppFunctions.ReturnCode.OK)
            {
                if (this.WriteBinaryToFile(path) == false)
                    return false;
                return true;
            }
            else
                return false;
        }



        /// <summary>
        /// The IDs are sent one per line with WriteLine, not with the WriteLineUC used for scan
        /// paths.
        /// </summary>
        public bool getBadFile(string path, string[] BadIds)
        {
            int return_val = 0;
            string return_txt = "";

            // send command
            this.WriteCommand("GET_BADFILE");
            foreach(string BadId in BadIds)
                this.WriteLine(BadId);
            this.WriteEndStream();


            this.ReadReturnValue(ref return_val, ref return_txt);
            this.ReadTextData();

            if (return_val == AppFunctions.ReturnCode.OK)
            {
                if (this.WriteBinaryToFile(path) == false)
                    return false;
                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// Returns the raw status rather than a bool, so callers can tell different server codes
        /// apart. Each element of lines is sent as its own line.
        /// </summary>
        public int setLicense(string[] lines)
        {
            int return_val = 0;
            string return_txt = "";


            // send command
            this.WriteCommand("LICENSE_SET");
            foreach (string line in lines)
                this.WriteLine(line);
			this.WriteEndStream();


			this.ReadReturnValue(ref return_val, ref return_txt);
			this.ReadTextData();

            return return_val;
        }



		public int addLicense(string[] lines)
		{
			int return_val = 0;
			string return_txt = "";


			// send command
			this.WriteCommand("LICENSE_ADD");
			foreach (string line in lines)
				this.WriteLine(line);
			this.WriteEndStream();


			this.ReadReturnValue(ref return_val, ref return_txt);
			this.ReadTextData();

			return return_val;
		}



		/// <summary>
		/// DELETEALL is sent as a bool setting alongside the serial, and success means a status of
		/// exactly 100.
		/// </summary>
		public bool deleteLicense(string serial, bool deleteall)
        {
            int return_val = 0;
            string return_txt = "";


            // send command
            this.WriteCommand("LICENSE_DELETE");
            this.WriteSetting("SERIAL", serial);
			this.WriteSettingBool("DELETEALL", deleteall);
            this.WriteEndStream();


			this.ReadReturnValue(ref return_val, ref return_txt);
			this.ReadTextData();


			if (return_val != 100)
				return false;

			return true;
        }



		/// <summary>
		/// Returns the raw status code of the clean request.
		/// </summary>
		public int cleanLicenses()
        {
            int return_val = 0;
            string return_txt = "";


            // send command
            this.WriteCommand("LICENSE_CLEAN");
			this.WriteEndStream();


			this.ReadReturnValue(ref return_val, ref return_txt);
			this.ReadTextData();

			return return_val;
        }


        /// <summary>
        /// Sends GET_SERIAL and returns true only when the status is 100 and IS_FULL is set.
        /// isFirstLicense sends the same request but reads IS_FIRST.
        /// </summary>
        public bool isFulllicense()
        {
            int return_val = 0;
            string return_txt = "";

            // send command
            this.WriteCommand("GET_SERIAL");
            this.WriteEndStream();


            this.ReadReturnValue(ref return_val, ref return_txt);
            this.ReadTextData();


            if (return_val == 100)
            {
                if (this.GetHashValueBool("IS_FULL"))
                    return true;
            }

            return false;
        }



        public bool isFirstLicense()
        {
            int return_val = 0;
            string return_txt = "";

            // send command
            this.WriteCommand("GET_SERIAL");
            this.WriteEndStream();


            this.ReadReturnValue(ref return_val, ref return_txt);
            this.ReadTextData();


            if (return_val == 100)
            {
                if (this.GetHashValueBool("IS_FIRST"))
                    return true;
            }

            return false;
        }
    }


    /// <summary>
    /// Positions in the array returned by getMultiScanInfo; the highest value, 7, fits its size of
    /// 8.
    /// </summary>
    public enum scanInfo
    {
        scanstarted = 0,
        scanstatus = 1,
        currentscanpath = 2,
        filesscanned = 3,
        directoriesscanned = 4,
        virusfound = 5,
        filescounted = 6,
        scanfinished = 7
    };
}
