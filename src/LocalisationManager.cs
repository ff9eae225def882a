using System;
using System.Collections.Generic;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// String table of the device's language. Each language is a text asset
	/// Resources/Localisation/&lt;Language&gt; of "key=value" lines.
	/// </summary>
	public class LocalisationManager : MonoBehaviour
	{
		private const string RESOURCES_FOLDER = "Localisation";

		private static Dictionary<string, string> strings = new Dictionary<string, string>();

		/// <summary>
		/// Loads the strings of the system language when it is supported, else of the first supported
		/// language.
		/// </summary>
		public static void Initialise(string[] supportedLanguages)
		{
			string language = Application.systemLanguage.ToString();
			if (Array.IndexOf(supportedLanguages, language) < 0)
			{
				language = supportedLanguages[0];
			}
			strings = new Dictionary<string, string>();
			TextAsset file = Resources.Load<TextAsset>(RESOURCES_FOLDER + "/" + language);
			foreach (string line in file.text.Split('\n'))
			{
				int separator = line.IndexOf('=');
				if (separator > 0)
				{
					strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r');
				}
			}
		}

		/// <summary>
		/// The names of the language files in Resources/Localisation, e.g. "English".
		/// </summary>
		public static string[] GetSupportedLanguagesFromResources()
		{
			return Array.ConvertAll(Resources.LoadAll<TextAsset>(RESOURCES_FOLDER), file => file.name);
		}

		/// <summary>
		/// The string of code in the loaded language, or code itself when it has none.
		/// </summary>
		public static string Get(string code)
		{
			string value;
			return strings.TryGetValue(code, out value) ? value : code;
		}
	}
}
