/*
 * Runs a licensing client for a local security service. Main creates the shared pipe client and
 * web service client, loads product details from the service's config, stops if another instance
 * is already running, and asks the web service to identify the user. It then loads the GUI
 * language and branches on a command-line switch. SETUP, SILENT and GETLICENSE mostly run without
 * windows and return numeric codes. With no switch, the user either gets the license installed
 * over the pipe or sees a tariff window. The static fields hold state that setProductDetails and
 * Main share, so setProductDetails must run after both clients exist.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Net;
using System.Xml;
using guardxcslib;

namespace soapclient
{
    static class CProgram
    {
        /// <summary>
        /// Returned by Main in SILENT GETDEMO mode when addService does not answer with code "OK".
        /// </summary>
        private const int RC_ERROR_ADD_SERVICE_FAILED = -29;

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SetForegroundWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern int ShowWindow(IntPtr hWnd,
              int wFlags);

        /// <summary>
        /// Main treats a nonzero result as the window of an already running instance. It matches by
        /// a title pattern and a module path pattern, with no window excluded.
        /// </summary>
        [DllImport("guardxgui.dll")]
        public static extern IntPtr GuardxGuiCheckIfMyappRunning(string lpszTitel, string lpszModuleFileName, IntPtr hWndExclude);

        [DllImport("guardxgui.dll")]
        public static extern bool isMail(string value);

        /// <summary>
        /// Created at the start of Main. setProductDetails reads its config through it, and the
        /// licensing branches send commands over it.
        /// </summary>
        public static CPipeMethods pipeClient = null;
        /// <summary>
        /// Its Url is chosen by setProductDetails, so every web service call must come after that.
        /// </summary>
        public static ClientWebserviceService soapClient = null;

        /// <summary>
        /// Defaults to A1PC until setProductDetails reads the configured product type. It picks the
        /// icon, the text for "%mn" and the service Url. In interactive mode it also decides
        /// whether a license is installed or a web page is opened when there are no tariffs.
        /// </summary>
        public static int MY_APPTYPE = AppFunctions.APP_TYPE.A1PC;

        /// <summary>
        /// Used as the caption of every message box and in the running-instance title pattern.
        /// setProductDetails replaces it from config, except for A1PC and on error.
        /// </summary>
        public static String productName = "NORVARIO Internet Security";
        /// <summary>
        /// Substituted for the "%mn" placeholder in the NOT_AUTH messages.
        /// </summary>
        public static String mobilenet = "NORVARIO";

        public static System.Drawing.Icon MainIcon = soapclient.Properties.Resources.main_icon_msav;
        
        /// <summary>
        /// Filled through the ref parameter of CLanguage.LoadGuiLanguage.
        /// </summary>
        public static String Language = "";

        /// <summary>
        /// Der Haupteinstiegspunkt fï¿½r die Anwendung.
        /// </summary>
        [STAThread]
        static int Main(string[] parameters)
        {
            // Tunnel Initialisieren
            pipeClient = new CPipeMethods();
            soapClient = new ClientWebserviceService();

            const String serverName = ".";

            String param = "";
            String silentParam = "";

            // The result is ignored here. The SILENT and interactive branches check IsOpen and try
            // once more before they use the pipe.
            pipeClient.Open(serverName, 32772, 0);
            setProductDetails();

            // prüfen ob schon eine andere instanz läuft
            string module_file_name = Path.GetFileName(Application.ExecutablePath);
            // The title pattern uses productName, so it only matches after setProductDetails has
            // run. For an executable named x.exe, the module pattern is "*\bin\x.exe".
            IntPtr hw = GuardxGuiCheckIfMyappRunning(productName + "*", "*\\bin\\" + module_file_name, IntPtr.Zero);
            if (hw != IntPtr.Zero)
            {
                // The earlier instance is restored and brought to the front, and this process ends
                // with the already-running code.
                ShowWindow(hw, (int)AppFunctions.SW_TYPE.SW_RESTORE);
                SetForegroundWindow(hw);
                Application.Exit();
                return AppFunctions.returnCodes.RC_ERROR_ALREADY_RUNNING;
            }

            // If both identifyUser attempts throw, this freshly constructed object is what the
            // code checks below see.
            IdentifyUserResponse response = new IdentifyUserResponse();
            try
            {
                response = soapClient.identifyUser();
            }
            catch
            {
                // One retry. If the second attempt also fails, the exception is swallowed.
                try
                {
                    response = soapClient.identifyUser();
                }
                catch (Exception)
                {}
            }


            // Vom Service muss man IMMER die Sprachdatei holen, egal was fï¿½r ein Botschafter-Parameter
            // wird in pipebuff.dat geschrieben, bzw sonst kann man die nicht abfragen
            CLanguage.CreatePipeBuff();

            // Must run between CreatePipeBuff and DeletePipeBuff. A failure ends Main with
            // RC_ERROR_CANT_LOAD_LANGUAGE before any switch is looked at.
            if (CLanguage.LoadGuiLanguage(ref Language) == false)
            {
                MessageBox.Show("can't load language file", productName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
                return AppFunctions.returnCodes.RC_ERROR_CANT_LOAD_LANGUAGE;
            }

            CLanguage.DeletePipeBuff();

            // A switch counts only if it starts with "-" or "/". The prefix is removed and the
            // rest is upper-cased, so "/silent -getdemo" gives param "SILENT" and silentParam
            // "GETDEMO". An unprefixed first argument leaves param empty, so Main runs as if no
            // switch were given. An unknown switch matches no branch and ends with 0.
            if (parameters.Length > 0)
            {
                if (parameters[0].StartsWith("-") || parameters[0].StartsWith("/"))
                    param = parameters[0].Substring(1).ToUpper();

                if (parameters.Length > 1)
                {
                    if (parameters[1].StartsWith("-") || parameters[1].StartsWith("/"))
                        silentParam = parameters[1].Substring(1).ToUpper();
                }
            }

            // falls die Verbindung nicht zustande kam -> meldung
            if (response.code == "OK")
            {
                // je nach Parameter wirds was tun
                if (param != "")
                {
                    // The five listed statuses already have a service. With a known email, the key
                    // goes through addLicenseByService and the service's exit code is returned.
                    // Without one, the CEmail dialog gets the key and Main later returns 0. Any
                    // other status goes to the tariff window with "SETUP" as its parameter.
                    if (param == "SETUP") //wird bei der installation aufgerufen
                    {
                        if (response.userStatus == AppFunctions.UserStatus.MSAVALL || 
                            response.userStatus == AppFunctions.UserStatus.MSAVGW || 
                            response.userStatus == AppFunctions.UserStatus.MSAVPC || 
                            response.userStatus == AppFunctions.UserStatus.MSAVHDY ||
                            response.userStatus == AppFunctions.UserStatus.MSAVDEMO )
                        {
                            if (response.email != null)
                            {
                                return addLicenseByService(response.licenseKey);
                            }
                            else //wenn email nicht aktuell ist
                            {
                                CEmail frmMail = new CEmail(response.licenseKey);
                                frmMail.ShowDialog();
                            }
                        }
                        else
                        {
                            showTarifGui(response.tarifList, response.email, response.agb, param);
                        }
                    }
                    else if (param == "SILENT")
                    {
                        // The early Open may have failed. In silent mode a second failure only
                        // returns a code, with no message.
                        if (!pipeClient.IsOpen)
                        {
                            if (pipeClient.Open(serverName, 32772, 0) == false)
                            {
                                Application.Exit();
                                return AppFunctions.returnCodes.RC_ERROR_CANT_OPEN_SERVICECONNECTION;
                            }
                        }

                        // A user with no service only gets a demo when the second switch is
                        // GETDEMO. Otherwise the result is RC_ERROR_NO_FREE_ACCESSRIGHTS.
                        if (response.userStatus == AppFunctions.UserStatus.NONE)
                        {
                            if (silentParam == "GETDEMO") 
                            {
                                AddServiceResponse asr = new AddServiceResponse();
                                asr = soapClient.addService("", AppFunctions.UserStatus.MSAVDEMO);
                                if (asr.code == "OK")
                                {
                                    // Sent only on the demo path, before the new key is handed
                                    // over. The SILENT path for users who already have a service
                                    // skips it.
                                    pipeClient.WriteSimpleCommand("LICENSE_DELETEALLFIRST");
                                    // The key is split into lines at '\n'. setLicense's result
                                    // maps as follows: OK_FILEEXIST to RC_ERROR_STAT_FILEEXIST, OK
                                    // to RC_OK, anything else to RC_ERROR_CANT_LICENSE.
                                    int iReturnValue = pipeClient.setLicense(asr.licenseKey.Split('\n'));
                                    if (iReturnValue == AppFunctions.ReturnCode.OK_FILEEXIST) return AppFunctions.returnCodes.RC_ERROR_STAT_FILEEXIST;
                                    if (iReturnValue == AppFunctions.ReturnCode.OK) return AppFunctions.returnCodes.RC_OK;
                                    return AppFunctions.returnCodes.RC_ERROR_CANT_LICENSE;
                                }
                                return RC_ERROR_ADD_SERVICE_FAILED;
                            }
                            return AppFunctions.returnCodes.RC_ERROR_NO_FREE_ACCESSRIGHTS;
                        }
                        else
                        {
                            // Same mapping as the demo path, using the key that identifyUser
                            // already returned.
                            int iReturnValue = pipeClient.setLicense(response.licenseKey.Split('\n'));
                            if (iReturnValue == AppFunctions.ReturnCode.OK_FILEEXIST) return AppFunctions.returnCodes.RC_ERROR_STAT_FILEEXIST;
                            if (iReturnValue == AppFunctions.ReturnCode.OK) return AppFunctions.returnCodes.RC_OK;
                            return AppFunctions.returnCodes.RC_ERROR_CANT_LICENSE;
                        }
                    }
                    //die angegebene datei wird geladen und im tmp ordner gespeichert.
                    else if (param == "GETLICENSE")
                    {
                        // Downloads the text at the agb address line by line into tmp\lic.txt next
                        // to the startup folder. Any exception, including a missing tmp folder,
                        // returns RC_ERROR_COMMON_FAILURE. Success falls through to return 0.
                        try
                        {
                            String executablePath = Application.StartupPath;
                            // Cuts the path after its last backslash and keeps that backslash. A
                            // startup path of C:\App\bin becomes C:\App\, so the file goes to
                            // C:\App\tmp\lic.txt.
                            executablePath = executablePath.Substring(0, executablePath.LastIndexOf("\\") + 1);
                            String myPath = executablePath + "tmp\\lic.txt";
                            WebClient wc = new WebClient();
                            Stream stream = wc.OpenRead(response.agb);
                            StreamWriter sw = File.CreateText(myPath);

                            // Encoding.Default reads with the system's default code page. The
                            // writer from File.CreateText writes UTF-8.
                            StreamReader sr = new StreamReader(stream, System.Text.Encoding.Default);
                            String line;
                            while ((line = sr.ReadLine()) != null)
                            {
                                sw.WriteLine(line);
                            }
                            sr.Close();
                            sw.Close();
                        }
                        catch
                        {
                            return AppFunctions.returnCodes.RC_ERROR_COMMON_FAILURE;
                        }

                    }
                }
                else
                {
                    // In interactive mode a failed reconnect is reported with a localized message
                    // before exiting.
                    if (!pipeClient.IsOpen)
                    {
                        if (pipeClient.Open(serverName, 32772, 0) == false)
                        {
                            MessageBox.Show(CLanguage.Get(vuText.MsavlicKeineVerbindungService), productName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Application.Exit();
                            return AppFunctions.returnCodes.RC_ERROR_CANT_OPEN_SERVICECONNECTION;
                        }
                    }
                    
                    // No tariffs to offer means the user already has a service. Non-VIP products
                    // install the key and report the setLicense result in a message; VIP opens a
                    // web page in the default browser instead. Otherwise the tariff window gets an
                    // empty parameter.
                    if (response.tarifList.Length == 0)
                    {
                        if (MY_APPTYPE != AppFunctions.APP_TYPE.VIP)
                        {
                            int iReturnValue = pipeClient.setLicense(response.licenseKey.Split('\n'));
                            if (iReturnValue == AppFunctions.ReturnCode.OK_FILEEXIST)
                                MessageBox.Show(CLanguage.Get(vuText.MsavlicVollversionVorhanden), productName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            else if (iReturnValue == AppFunctions.ReturnCode.OK)
                                MessageBox.Show(CLanguage.Get(vuText.MsavlicVollversionWurdeLizensiert), productName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            else
                                MessageBox.Show(CLanguage.Get(vuText.MsavlicVollversionWurdeNichtLizensiert ), productName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            Process.Start("http://security.operator-three.example");
                        }
                    }
                    else
                        showTarifGui(response.tarifList, response.email, response.agb, param);
                }
            }
            else
            {
                // SETUP and SILENT only return codes here: NOT_AUTH maps to its own code and
                // everything else to the common failure. Every other run, including GETLICENSE,
                // gets a message box and returns 0.
                if (param == "SETUP" || param == "SILENT")
                {
                    if (response.code == "NOT_AUTH")
                        return AppFunctions.returnCodes.RC_ERROR_NOT_AUTH_FOR_SERVICE;
                    else
                        return AppFunctions.returnCodes.RC_ERROR_COMMON_FAILURE;
                }
                else
                {
                    if (response.code == "NOT_AUTH")
                    {
                        // A1PC uses a different text key than the other product types. Both texts
                        // get mobilenet in place of "%mn".
                        if (MY_APPTYPE == AppFunctions.APP_TYPE.A1PC)
                        {
                            MessageBox.Show(CLanguage.Get(vuText.MsavlicVerbindungDatenkarteHerstellenMobileUndDSL).Replace("%mn", mobilenet), productName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                            MessageBox.Show(CLanguage.Get(vuText.MsavlicVerbindungDatenkarteHerstellenMobile).Replace("%mn",mobilenet), productName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (response.code == "FAILED")
                    {
                        // FAILED responses show the service's own error text rather than a
                        // localized one.
                        MessageBox.Show(response.errorMessage, productName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                        MessageBox.Show(CLanguage.Get(vuText.MsavlicVerbindungNichtHergestellt), productName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Application.Exit();
                }
            }
            // Reached by interactive runs, by SETUP paths that return nothing earlier, by a
            // successful GETLICENSE and by unknown switches.
            return 0;
        }

        /// <summary>
        /// Argumente (2) tarife ist vom wsdl-Typ TariflistType aber ist gecastet auf object
        /// email kann NULL sein
        /// </summary>
        /// <param name="email">aktuelle email/leer</param>
        /// <param name="agb">URL</param>
        public static void showTarifGui(Object[] tarife, String email, String agb, String parameter)
        {
            // Application.Run blocks until the tariff window closes, and only then does Main
            // continue to its return.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new CTarifList(tarife, email, agb, parameter, ""));
        }

        //----- ADD LICENSE BY SERVICE -----//
        //-------------------------------------------------------------------------------------
        /// <summary>
        /// Lizenziert VollProgramm-Download durch den Service-Prozess
        /// </summary>
        /// <param name="licenseKey">Lizenzschlï¿½ssel</param>
        /// <returns>returnCode</returns>
        public static int addLicenseByService(String licenseKey)
        {
            // Writes the key to ..\tmp\license.txt relative to the startup folder. It then runs
            // guardxservice.exe from the startup folder, hidden, with -importlicense and the
            // quoted file path. It waits for the service, deletes the file and returns the
            // service's exit code. Exceptions from file access or process start are not caught
            // here or in Main's SETUP branch.
            String licenseFile = Path.Combine(Application.StartupPath, @"..\tmp\license.txt");
            String serviceFile = Path.Combine(Application.StartupPath, @"guardxservice.exe");
            StreamWriter sw = File.CreateText(licenseFile);
            sw.WriteLine(licenseKey);
            sw.Close();

            ProcessStartInfo psi = new ProcessStartInfo(serviceFile, "-importlicense \"" + licenseFile + "\"");
            psi.WindowStyle = ProcessWindowStyle.Hidden;


            Process process = Process.Start(psi);
            process.WaitForExit();
            // Deleted only after WaitForExit, so the service has finished with the file.
            File.Delete(licenseFile);
            return process.ExitCode;
        }
        //-------------------------------------------------------------------------------------

        /// <summary>
        /// Array in TarifList umwandeln
        /// </summary>
        /// <param name="tarife">wsdl-Typ aber gecastet auf object</param>
        /// <returns>TarifList</returns>
        public static IList<Tarif> getTariflist(Object[] tarife)
        {
            // Turns the web service's tariff array into Tarif objects, in order.
            IList<Tarif> tarifList = new List<Tarif>();
            // Each entry must be an Object[] of XML nodes; any other type throws
            // InvalidCastException. Only XmlElement nodes are kept, so text nodes are skipped.
            foreach (Object[] tarifNodes in tarife)
            {
                // Tarif reads every slot, so each tariff is expected to hold exactly three
                // elements. Fewer leave null slots that Tarif dereferences, and a fourth overflows
                // this array.
                XmlElement[] elements = new XmlElement[3];
                int count = 0;
                foreach (Object node in tarifNodes)
                {
                    if (node is XmlElement)
                        elements[count++] = node as XmlElement;
                }
                tarifList.Add(new Tarif(elements));
            }


            return tarifList;
        }

        //-------------------------------------------------------------------------------------
        /// <summary>
        /// ProduktTypen ï¿½ber product-String (template attribute) rausfiltern
        /// </summary>
        /// <param name="product">templateProduct</param>
        /// <returns>AppType</returns>
        //-------------------------------------------------------------------------------------
        public static int getApptypeFromString(String product)
        {
            // The comparison is case-sensitive, and the caller upper-cases the value. Any other
            // string, including an empty one, gives A1PC.
            if (product == "SIMAV")
            {
                return AppFunctions.APP_TYPE.SIM;
            }
            else if (product == "VIMAV")
            {
                return AppFunctions.APP_TYPE.VIP;
            }
            else if (product == "FL1AV")
            {
                return AppFunctions.APP_TYPE.TORRIRIX;
            }
            else
            {
                return AppFunctions.APP_TYPE.A1PC;
            }
        }
        //-------------------------------------------------------------------------------------
        /// <summary>
        /// Setzt Porduktname und Produkttyp
        /// </summary>
        //-------------------------------------------------------------------------------------
        public static void setProductDetails()
        {
            // Reads the product type and name through the pipe-based config. Any exception uses
            // the A1PC branding and Url. If the type is read but the name fails, MY_APPTYPE keeps
            // the read type while the branding falls back to A1PC.
            CConfigFile cf = new CConfigFile(pipeClient, false, true);
            
            try
            {
                // A null value would make ToUpper throw, which also leads to the A1PC fallback.
                MY_APPTYPE = getApptypeFromString(cf.ReadValueUTF8("product/producttype").ToUpper());
                productName = cf.ReadValueUTF8("product/productname");
                // Each product type sets its icon, the text used for "%mn", and the web service
                // Url that every later soapClient call uses.
                if (MY_APPTYPE == AppFunctions.APP_TYPE.SIM)
                {
                    MainIcon = soapclient.Properties.Resources.main_icon_simav;
                    mobilenet = "VMC";
                    soapClient.Url = "http://asmp.operator-two.example/msav/services/MSAV_Client_Webservice?opco=sim";
                }
                else if (MY_APPTYPE == AppFunctions.APP_TYPE.VIP)
                {
                    MainIcon = soapclient.Properties.Resources.main_icon_vimav;
                    mobilenet = "VIP";
                    soapClient.Url = "http://secure.operator-three.example/msav/services/MSAV_Client_Webservice?opco=vip";
                }
                else if (MY_APPTYPE == AppFunctions.APP_TYPE.TORRIRIX)
                {
                    MainIcon = soapclient.Properties.Resources.main_icon_fl1av;
                    mobilenet = "TORRIRIX";
                    soapClient.Url = "http://asmp.operator-four.example/msav/services/MSAV_Client_Webservice?opco=mkl";
                }
                else //unter etwas anderem ist a1pc (produktname ï¿½berschreiben)
                {
                    // For A1PC and any unrecognised type, the configured product name is
                    // overwritten with the built-in one.
                    MainIcon = soapclient.Properties.Resources.main_icon_msav;
                    productName = "NORVARIO Internet Security";
                    mobilenet = "NORVARIO";
                    soapClient.Url = "http://asmp.operator-one.example/msav/services/MSAV_Client_Webservice?opco=mka";
                }
            }
            catch
            {
                // Same values as the A1PC branch, so a config failure behaves like an A1PC
                // install.
                MainIcon = soapclient.Properties.Resources.main_icon_msav;
                productName = "NORVARIO Internet Security";
                mobilenet = "NORVARIO";
                soapClient.Url = "http://asmp.operator-one.example/msav/services/MSAV_Client_Webservice?opco=mka";
            }
        }
        //-------------------------------------------------------------------------------------
    }
}
