/*
 * Loads UI captions for eight module slots from text files in cMain.LANGUAGE_FOLDER and returns
 * them by numeric caption ID. LoadLanguageList reads the available language IDs and empties every
 * slot's captions. SetModuleName names a slot and loads its file. SetLanguage accepts only a
 * listed ID and then reloads all eight slots. All state is static and shared, so captions follow
 * the most recently set language and module names.
 */
using System;
using System.IO;
using SupportClassLibrary;
namespace AdminTools
{
	public class cLanguage
	{
		public struct LANGUAGE_DESC
		{
			public uint ID;
			public string Description;
		}

		/// <summary>
		/// A module slot: Name selects the file "&lt;Name&gt;.lng", and Caption holds entries for
		/// the active language only.
		/// </summary>
		public struct MODULE_DESC
		{
			public string Name;
			public CAPTION_DESC[] Caption;
		}

		public struct CAPTION_DESC
		{
			public int ID;
			public string Description;
		}

		/// <summary>
		/// Only caption lines whose first eight hex digits equal this ID are kept.
		/// </summary>
		public static uint LanguageID = 0x419;
		public static LANGUAGE_DESC[] LanguageList = new LANGUAGE_DESC[0];
		/// <summary>
		/// Every method that takes a slot index rejects values of 8 or more.
		/// </summary>
		private static MODULE_DESC[] ModuleDesc = new MODULE_DESC[8];

		private cLanguage()
		{
		}

		/// <summary>
		/// Returns false and changes nothing when LangID is not in LanguageList, so
		/// LoadLanguageList must run first.
		/// </summary>
		public static bool SetLanguage(uint LangID)
		{
			for (var i = 0; i < LanguageList.Length; i++)
			{
				if (LangID == LanguageList[i].ID)
				{
					LanguageID = LangID;
					for (byte j = 0; j < 8; j++)
					{
						LoadModuleLanguage(j);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Each line has the form "hex=description", e.g. "1A=Text" gives ID 0x1A. Lines without
		/// '=' make Substring throw, and lines with a non-hex key fail to convert; the empty catch
		/// drops both.
		/// </summary>
		public static void LoadLanguageList()
		{
			// Load language list
			uint lCode = 0;
			LanguageList = new LANGUAGE_DESC[0];
			for (var i = 0; i < 8; i++)
			{
				ModuleDesc[i].Caption = new CAPTION_DESC[0];
			}
			var lPath = cMain.LANGUAGE_FOLDER + "language.dss";
			StreamReader lFile = null;
			if (File.Exists(lPath))
			{
				try
				{
					lFile = File.OpenText(lPath);
				}
				catch
				{
					lFile = null;
				}
			}
			if (lFile != null)
			{
				while (!lFile.EndOfStream)
				{
					var lStr = lFile.ReadLine();
					lStr = lStr.Trim();
					try
					{
						var lValue = lStr.Substring(0, lStr.IndexOf('='));
						lCode = Convert.ToUInt32(lValue, 16);

						// The list grows by one per line: copy out, allocate an array one larger,
						// copy back, then fill the last entry.
						var lTempLanguageList = new LANGUAGE_DESC[LanguageList.Length];
						for (var i = 0; i < LanguageList.Length; i++)
						{
							lTempLanguageList[i].ID = LanguageList[i].ID;
							lTempLanguageList[i].Description = LanguageList[i].Description;
						}
						LanguageList = new LANGUAGE_DESC[lTempLanguageList.Length + 1];
						for (var i = 0; i < lTempLanguageList.Length; i++)
						{
							LanguageList[i].ID = lTempLanguageList[i].ID;
							LanguageList[i].Description = lTempLanguageList[i].Description;
						}
						LanguageList[LanguageList.Length - 1].ID = lCode;
						LanguageList[LanguageList.Length - 1].Description = lStr.Substring(lStr.IndexOf('=') + 1);
					}
					catch
					{
					}
				}
				lFile.Close();
			}
		}

		/// <summary>
		/// A MODULE=... line must match the slot's Name or loading stops with false, keeping
		/// captions already read. Other keys are 16 hex digits, e.g. "0000000100000005=Save" means
		/// language 1, caption 5.
		/// </summary>
		private static bool LoadModuleLanguage(byte ModuleType)
		{
			// Load language description
			if (ModuleType < 8)
			{
				ModuleDesc[ModuleType].Caption = new CAPTION_DESC[0];
				var lPath = cMain.LANGUAGE_FOLDER + ModuleDesc[ModuleType].Name + ".lng";
				StreamReader lFile = null;
				if (File.Exists(lPath))
				{
					try
					{
						lFile = File.OpenText(lPath);
					}
					catch
					{
						lFile = null;
					}
				}
				if (lFile != null)
				{
					while (!lFile.EndOfStream)
					{
						var lStr = lFile.ReadLine();
						// Lines that are empty only after Trim still reach Substring, throw, and
						// are swallowed by the catch.
						if (lStr != "")
						{
							try
							{
								lStr = lStr.Trim();
								var lValue = lStr.Substring(0, lStr.IndexOf('='));
								if (lValue == "MODULE")
								{
									lValue = lStr.Substring(lStr.IndexOf('=') + 1);
									if (lValue != ModuleDesc[ModuleType].Name)
									{
										lFile.Close();
										return false;
									}
								}
								else
								{
									// The key needs at least 8 hex characters here and at least 16
									// when the language matches; otherwise the exception drops the
									// line.
									var lCaptLanguageID = Convert.ToUInt32(lValue.Substring(0, 8), 16);
									if (lCaptLanguageID == LanguageID)
									{
										var lCaptCode = Convert.ToInt32(lValue.Substring(8, 8), 16);
										// Captions are appended, so a repeated caption ID keeps
										// both entries and lookups return the first.
										var lTempCaptionList = new CAPTION_DESC[ModuleDesc[ModuleType].Caption.Length];
										for (var i = 0; i < ModuleDesc[ModuleType].Caption.Length; i++)
										{
											lTempCaptionList[i].ID = ModuleDesc[ModuleType].Caption[i].ID;
											lTempCaptionList[i].Description = ModuleDesc[ModuleType].Caption[i].Description;
										}
										ModuleDesc[ModuleType].Caption = new CAPTION_DESC[lTempCaptionList.Length + 1];
										for (var i = 0; i < lTempCaptionList.Length; i++)
										{
											ModuleDesc[ModuleType].Caption[i].ID = lTempCaptionList[i].ID;
											ModuleDesc[ModuleType].Caption[i].Description = lTempCaptionList[i].Description;
										}
										ModuleDesc[ModuleType].Caption[ModuleDesc[ModuleType].Caption.Length - 1].ID = lCaptCode;
										ModuleDesc[ModuleType].Caption[ModuleDesc[ModuleType].Caption.Length - 1].Description = lStr.Substring(lStr.IndexOf('=') + 1);
									}
								}
							}
							catch
							{
							}
						}
					}
					lFile.Close();
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// The name is stored even when its file fails to load, so a later SetLanguage tries it
		/// again.
		/// </summary>
		public static bool SetModuleName(byte ModuleType, string ModuleName)
		{
			if (ModuleType < 8)
			{
				ModuleDesc[ModuleType].Name = ModuleName;
				return LoadModuleLanguage(ModuleType);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Copies the caption as UTF-16 into an unmanaged buffer of Length characters, counting the
		/// terminating zero. Example: Length 5 and "Hello World" give l = 4, zero ten bytes, then
		/// write "Hell", leaving the final zero character. Returns false and leaves the buffer
		/// untouched when the slot or ID is not found.
		/// </summary>
		public static bool GetCaptionText(byte ModuleType, int CaptionID, IntPtr pDescription, uint Length)
		{
			if (ModuleType < 8)
			{
				for (var i = 0; i < ModuleDesc[ModuleType].Caption.Length; i++)
				{
					if (ModuleDesc[ModuleType].Caption[i].ID == CaptionID)
					{
						int l;
						if (ModuleDesc[ModuleType].Caption[i].Description.Length >= (int)Length - 1)
						{
							l = (int)Length - 1;
						}
						else
						{
							l = ModuleDesc[ModuleType].Caption[i].Description.Length;
						}
						var Ch = ModuleDesc[ModuleType].Caption[i].Description.ToCharArray();
						for (var j = 0; j < l * 2 + 2; j++)
						{
							System.Runtime.InteropServices.Marshal.WriteByte(pDescription, j, 0);
						}
						for (var j = 0; j < l; j++)
						{
							System.Runtime.InteropServices.Marshal.WriteInt16(pDescription, j * 2, (short)Ch[j]);
						}
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Same first-match lookup as GetCaptionText, but returns the string itself, or an empty
		/// string when nothing matches.
		/// </summary>
		public static string GetCaptionDesc(byte ModuleType, int CaptionID)
		{
			if (ModuleType < 8)
			{
				for (var i = 0; i < ModuleDesc[ModuleType].Caption.Length; i++)
				{
					if (ModuleDesc[ModuleType].Caption[i].ID == CaptionID)
					{
						return ModuleDesc[ModuleType].Caption[i].Description;
					}
				}
			}
			return "";
		}
	}
}
