/*
 * Turns short language codes into specific CultureInfo objects, falling back to English, and
 * applies them to the current thread. CreateCultureInfo is shared by the lazily built language
 * list and by SetLanguage. The list is sorted with an Auto Detect entry first. SetLanguage also
 * records the first culture it sees as the initial one.
 */
using Client;
using static Daldevel.RemoteDesktopManager.Managers.LocalizationManager;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Client.Helpers
{
	public static class LocalizationHelper
	{
		/// <summary>
		/// Built once, on first read of HardcodedLanguageInfos or an explicit load; null means not
		/// yet built.
		/// </summary>
		private static List<LanguageInfo> s_hardcodedLanguageInfos;

		/// <summary>
		/// Stays null until SetLanguage runs or the setter assigns it.
		/// </summary>
		private static CultureInfo s_initialCultureInfo;

		public static List<LanguageInfo> HardcodedLanguageInfos
		{
			get
			{
				if (s_hardcodedLanguageInfos == null)
				{
					LoadHarcodedLanguageInfos();
				}

				return s_hardcodedLanguageInfos;
			}
		}

		public static CultureInfo InitialCultureInfo
		{
			get { return s_initialCultureInfo; }
			set { s_initialCultureInfo = value; }
		}

		public static bool SupportLocalization
		{
			get { return true; }
		}

		public static CultureInfo CreateCultureInfo(string language)
		{
			try
			{
				// Null or empty yields neutral "en", not the "en-US" that "en" maps to.
				if (string.IsNullOrEmpty(language))
				{
					return new CultureInfo("en"); //Default language
				}

				// Matching ignores case: "de" becomes "DE" and then "de-DE"; unlisted codes such
				// as "nl" pass through unchanged.
				switch (language.ToUpper())
				{
					case "BG":
						language = "bg-BG";
						break;
					case "CS":
						language = "cs-CZ";
						break;
					case "DA":
						language = "da-DK";
						break;
					case "DE":
						language = "de-DE";
						break;
					case "EL":
						language = "el-GR";
						break;
					case "EN":
						language = "en-US";
						break;
					case "ES":
						language = "es-ES";
						break;
					case "FR":
						language = "fr-FR";
						break;
					case "HR":
						language = "hr-HR";
						break;
					case "HU":
						language = "hu-HU";
						break;
					case "ID":
						language = "id-ID";
						break;
					case "IT":
						language = "it-IT";
						break;
					case "JA":
						language = "ja-JP";
						break;
					case "KO":
						language = "ko-KR";
						break;
					case "MS":
						language = "ms-MY";
						break;
					case "NB":
						language = "no-NO";
						break;
					case "PL":
						language = "pl-PL";
						break;
					case "PT-BR":
						language = "pt-BR";
						break;
					case "RO":
						language = "ro-RO";
						break;
					case "RU":
						language = "ru-RU";
						break;
					case "SK":
						language = "sk-SK";
						break;
					case "SL":
						language = "sl-SI";
						break;
					case "SV":
						language = "sv-SE";
						break;
					case "TH":
						language = "th-TH";
						break;
					case "TR":
						language = "tr-TR";
						break;
					case "UK":
						language = "uk-UA";
						break;
					case "VI":
						language = "vi-VN";
						break;
					case "ZH-CN":
						language = "zh-CN";
						break;
					case "ZH-TW":
						language = "zh-TW";
						break;
				}

				// The second argument is useUserOverride; an unknown name throws and lands in the
				// catch below.
				CultureInfo retVal = new CultureInfo(language, SupportLocalization);

				// An unlisted code such as "nl" is neutral, so it is widened to "nl-NL".
				if (retVal.IsNeutralCulture)
				{
					return CultureInfo.CreateSpecificCulture(retVal.Name);
				}

				return retVal;
			}
			catch
			{
				return new CultureInfo("en", SupportLocalization); //Default language
			}
		}

		/// <summary>
		/// The early return makes repeated calls harmless.
		/// </summary>
		public static void LoadHarcodedLanguageInfos()
		{
			if (s_hardcodedLanguageInfos != null)
			{
				return;
			}

			s_hardcodedLanguageInfos = new List<LanguageInfo>();

			string[] infos = new string[]
			{
				"cs",
				"de",
				"en",
				"es",
				"fr",
				"it",
				"ja",
				"ko",
				"pl",
				"pt-BR",
				"ru",
				"zh-CN",
				"zh-TW"
			};

			for (int i = 0; i < infos.Length; i++)
			{
				string language = infos[i];
				// Going through CreateCultureInfo gives a specific culture, so "de" shows as
				// "German (Germany)".
				CultureInfo cultureInfo = CreateCultureInfo(language);

				s_hardcodedLanguageInfos.Add(new LanguageInfo(cultureInfo.EnglishName, language, string.Empty));
			}

			s_hardcodedLanguageInfos.Sort((h, i) => string.CompareOrdinal(h.Text, i.Text));
			// Inserted after sorting so it stays first; it carries the "en" code.
			s_hardcodedLanguageInfos.Insert(0, new LanguageInfo("Auto Detect", "en", string.Empty));
		}

		public static void SetLanguage(string language)
		{
			var cultureInfo = CreateCultureInfo(language);

			// Only the first call records the culture, unless the setter ran earlier.
			if (s_initialCultureInfo == null)
			{
				s_initialCultureInfo = cultureInfo;
			}

			// If the language is the same don't change it
			if (object.Equals(Thread.CurrentThread.CurrentCulture, cultureInfo) && object.Equals(Thread.CurrentThread.CurrentUICulture, cultureInfo))
			{
				return;
			}

			// Only the calling thread's cultures change.
			Thread.CurrentThread.CurrentCulture = cultureInfo;
			Thread.CurrentThread.CurrentUICulture = cultureInfo;
		}
	}
}
