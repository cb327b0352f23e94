using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GameFrameWork
{
    /// <summary>
    /// The game's texts in the chosen language. A text file lies in Resources/Localization/ under
    /// the language's name ("en"), one "key=value" a line, and is read the first time a key of it
    /// is asked for.
    /// </summary>
    public class XLocalizationManager
    {
        public static readonly XLocalizationManager instance = new XLocalizationManager();
        /// <summary>The texts of the start screens, shown before the game's own data is loaded.</summary>
        private const string RESOURCES_LANGUAGE_FILE = "ResourcesLanguage.txt";
        private string _language = "en";
        private readonly Dictionary<string, Dictionary<string, string>> _files = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>Switches to the texts of language and tells the listeners of CHANGE_LANGUAGE.</summary>
        public void ChangeLg(string language)
        {
            _language = language;
            _files.Clear();
            EventManager.instance.SendEvent(GameEventType.CHANGE_LANGUAGE);
        }

        public string GetResourcesLanguage(string key)
        {
            return GetValue(RESOURCES_LANGUAGE_FILE, key);
        }

        /// <summary>The text of key in file ("ErrorCode.txt"), or the key itself where there is none.</summary>
        public string GetValue(string file, string key)
        {
            Dictionary<string, string> texts;
            if (!_files.TryGetValue(file, out texts))
            {
                texts = new Dictionary<string, string>();
                TextAsset asset = Resources.Load<TextAsset>("Localization/" + _language + "/" + Path.GetFileNameWithoutExtension(file));
                if (asset != null)
                {
                    foreach (string line in asset.text.Split('\n'))
                    {
                        int index = line.IndexOf('=');
                        if (index > 0)
                        {
                            texts[line.Substring(0, index).Trim()] = line.Substring(index + 1).TrimEnd('\r');
                        }
                    }
                }
                _files[file] = texts;
            }
            string value;
            return texts.TryGetValue(key, out value) ? value : key;
        }
    }
}
