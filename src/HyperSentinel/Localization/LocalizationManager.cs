using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace HyperSentinel.Localization
{
    /// <summary>
    /// Localization data representing a concrete instance of the localization manager's state
    /// </summary>
    public class LocalizationData
    {
        /// <summary>
        /// Loaded localizations by locale
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> Localizations = new Dictionary<string, Dictionary<string, string>>();
    }

    /// <summary>
    /// Provides localization data and services
    /// </summary>
    public class LocalizationManager
    {
        /// <summary>
        /// Singleton instance
        /// </summary>
        static LocalizationManager m_instance;
        /// <summary>
        /// Singleton instance
        /// </summary>
        public static LocalizationManager Instance
        {
            get
            {
                // Not locked; this getter expects to be called from a single thread.
                if (m_instance == null)
                {
                    if (m_instance == null)
                        m_instance = new LocalizationManager();
                }
                return m_instance;
            }
        }

        LocalizationData _LocaleData = new LocalizationData();

        /// <summary>
        /// Prepare a country code by mapping it to its corresponding locale
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string PrepareCountryCode(string code)
        {
            // Throws on a null code; an empty code maps to the default "en-gb".
            if (code.Length == 0)
                return "en-gb";

            // Codes longer than two characters, such as "fr-fr", are returned unchanged, so they
            // must already match a loaded locale name exactly.
            if (code.Length > 2)
                return code; 

            // Example: "de" gives "de-de". An unknown two-letter code, or a single character,
            // falls back to "en-gb".
            switch (code.Substring(0, 2))
            {
                case "en":
                    return "en-gb";
                case "fr":
                    return "fr-fr";
                case "de":
                    return "de-de";
                case "es":
                    return "es-es";
                case "pt":
                    return "pt-pt";
                case "it":
                    return "it-it";
                case "ru":
                    return "ru-ru";
                    

            }
            return "en-gb";
        }

        private string _CurrentLocale = "en-gb";
        /// <summary>
        /// Current Locale
        /// </summary>
        public string CurrentLocale {
            get
            {
                return _CurrentLocale;
            }
            set
            {
                // The value is normalised first and ignored, keeping the old locale, unless
                // LoadLocalizedText has already loaded it. Load before assigning.
                string locale = PrepareCountryCode(value);
                if (!IsLocaleLoaded(locale))
                {
                    Debug.Log(string.Format("Error: Could Not Load Locale:{0}", locale));
                        return;
                }
                _CurrentLocale = locale;
            }
        }

        public bool IsRussian
        {
            get
            {
                // Assumes CurrentLocale has at least two characters, which holds for every value
                // the setter accepts.
                string langCode = CurrentLocale.Substring(0, 2);
                return langCode == "ru";
            }
        }
        /// <summary>
        /// Load localization data for a locale
        /// </summary>
        /// <param name="localeName">Supported locale name</param>
        public void LoadLocalizedText(string localeName)
        {
            // A locale is loaded once; calling again does not reload it. A missing resource adds
            // nothing, so later loads retry.
            if (IsLocaleLoaded(localeName))
                return;
            
            TextAsset res = Resources.Load<TextAsset>(Path.Combine("LocalizationData", localeName));

            if (res != null)
            {
                Dictionary<string, string> values = new Dictionary<string, string>();
                // Splits on '\n' only. A trailing '\r' is removed by the Trim below.
                var lines = res.text.Split("\n"[0]);
                foreach(var line in lines){
                    if (string.IsNullOrEmpty(line))
                        continue;
                    var items = line.Trim().Split(","[0]);
                    // Lines with a comma inside the text split into more than two parts and are
                    // skipped.
                    if (items.Length == 2)
                    {
                        // Keys and values are lowercased, so all text comes out lowercase. A
                        // duplicate key throws from Add and aborts loading that locale.
                        values.Add(items[0].Trim(new char[] { '"', ' ' }).ToLowerInvariant(), items[1].Trim(new char[] { '"', ' ' }).ToLowerInvariant());
                    }
                }

                _LocaleData.Localizations.Add(localeName, values);
                
            }
        }

        /// <summary>
        /// Return the string data for a key
        /// Returns a k/v failure key if the request fails
        /// </summary>
        /// <param name="textKey">Key to retrieve</param>
        /// <returns>key/value</returns>
        public string Value(string textKey)
        {
            // Lookups ignore case because keys were lowercased on load.
            string key = textKey.ToLowerInvariant();

            // A missing key or an unloaded locale gives the key wrapped in '!', for example
            // "!title!".
            string notfound = string.Format("!{0}!",textKey);

            if (_LocaleData.Localizations.ContainsKey(CurrentLocale))
            {
                var localData = _LocaleData.Localizations[CurrentLocale];
                if (localData.ContainsKey(key))
                {
                    notfound = localData[key];
                }
            }

            return notfound;
        }
        /// <summary>
        /// Checks if a locale is loaded
        /// </summary>
        /// <param name="localeName">Locale to check</param>
        /// <returns>true if locale isloaded</returns>
        bool IsLocaleLoaded(string localeName)
        {
            return _LocaleData.Localizations.ContainsKey(localeName);
        }
    }
}
