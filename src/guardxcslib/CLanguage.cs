/*
 * Wraps guardxgui.dll for GUI language text. CreatePipeBuff makes a native pipe client,
 * LoadGuiLanguage passes it to the DLL, and DeletePipeBuff releases it, so the three are meant to
 * be called in that order. Get copies the DLL's UTF-16 text for a vuText id into a managed string.
 */
using System;
using System.Runtime.InteropServices;


namespace guardxcslib
{
	static class CLanguage
	{
        /// <summary>
        /// Zero until CreatePipeBuff runs, and LoadGuiLanguage passes whatever value is held here.
        /// </summary>
        static private IntPtr pguardxpipeclient;

        [DllImport("guardxgui.dll")]
        static extern IntPtr CreateGuardxPipeClient();

        [DllImport("guardxgui.dll")]
        static extern void DeleteGuardxPipeClient(IntPtr pguardxclient);

		[DllImport("guardxgui.dll")]
		public static extern int LoadGuiLanguage(ref IntPtr language, IntPtr pguardxclient);

		[DllImport("guardxgui.dll")]
		public static extern IntPtr GetGuiLanguageString(int textid);


        static public void CreatePipeBuff()
        {
            pguardxpipeclient = CreateGuardxPipeClient();
        }

        static public void DeletePipeBuff()
        {
            DeleteGuardxPipeClient(pguardxpipeclient);
        }

		static public string Get(vuText textid)
		{
			IntPtr text = GetGuiLanguageString((int)textid);

			// Copy the unmanaged string into a managed one, the DLL keeps
			// ownership of its own buffer.
			return Marshal.PtrToStringUni(text);

		}


		/// <summary>
		/// A negative status returns false and leaves language unchanged. Otherwise the returned
		/// pointer is read as an ANSI string, unlike Get, which reads UTF-16.
		/// </summary>
		static public bool LoadGuiLanguage(ref string language)
		{
			IntPtr strlanguage = IntPtr.Zero;

            int nstatus = LoadGuiLanguage(ref strlanguage, pguardxpipeclient);

			if (nstatus < 0)
			{
				// error
				return false;
			}
			else
			{
				// No Error
				
				language = Marshal.PtrToStringAnsi(strlanguage);
				
				return true;
			}
		}
	}
}
