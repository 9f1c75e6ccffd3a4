/*
 * Builds a TextMeshPro label from localized keys: each key is looked up, optionally capitalized,
 * and inserted into format. The label is rebuilt on every LoadedLanguage event.
 */
using UnityEngine;
using TMPro;

public class LocalizedText : MonoBehaviour
{
        public string[] keys;
        public bool capitalize = false;
        public bool capitalizeAll = false;
        public string format = "{0}";

        void Start()
        {
                SetText();
                ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoadedLanguage, SetText);
        }

        void SetText()
        {
                TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();
                string [] localizedWords = new string[keys.Length];
                int i = 0;
                foreach (string key in keys)
                {
                    localizedWords[i] = ApplicationManager.instance.localizationManager.GetLocalizedValue(key);
                    if (capitalize)
                        localizedWords[i] = UIManager.Capitalize(localizedWords[i], capitalizeAll);
                    i++;
                }
                // Literal backslash-n sequences become line breaks, and outer whitespace is
                // trimmed; e.g. keys hello and world with format {0}\n{1} give two lines.
                text.text = string.Format(format, localizedWords).Replace("\\n", "\n").Trim();
        }

}
