/*
 * Localizes a UI Text at start from a key-to-text table shared by every instance. The table is
 * built by the first LocalizeText of any instance: it tries the system language, then English, and
 * finally falls back to an empty table. A missing or empty key only logs a warning and leaves the
 * Text as it was.
 */
namespace weltaRex
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Sets the Text on the same object to the localized text of localizedID. The texts are read once
    /// from Resources "weltaRex/ADLocalizedText_<language>", lines of "ID=text"; an unknown language
    /// falls back to English.
    /// </summary>
    public class ADLocalizedText : MonoBehaviour
    {
        public string localizedID;

        /// <summary>
        /// Static and never reset, so a language change after the first load is not picked up.
        /// </summary>
        static Dictionary<string, string> texts;

        void Start()
        {
            LocalizeText();
        }

        public void LocalizeText()
        {
            if (null == texts)
            {
                texts = LoadTexts(Application.systemLanguage.ToString()) ?? LoadTexts(SystemLanguage.English.ToString()) ?? new Dictionary<string, string>();
            }

            string text;
            if (!string.IsNullOrEmpty(localizedID) && texts.TryGetValue(localizedID, out text))
            {
                GetComponent<Text>().text = text;
            }
            else
            {
                ADLogger.Instance.W("[ADLocalizedText] no text for " + localizedID);
            }
        }

        static Dictionary<string, string> LoadTexts(string language)
        {
            TextAsset asset = Resources.Load<TextAsset>("weltaRex/ADLocalizedText_" + language);
            if (null == asset)
            {
                return null;
            }

            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string line in asset.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                // A line needs a non-empty key. A line with no '=', or one that starts with '=',
                // is skipped, and a later duplicate key overwrites an earlier one. The value keeps
                // any further '=', so "a=b=c" maps a to "b=c".
                if (separator > 0)
                {
                    result[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
            return result;
        }
    }
}
