/*
 * Localizes UI text. A static table maps text keys to strings in the selected language, and each
 * component instance rewrites the Text or Dropdown on its own object from that table. Init
 * rebuilds the table only when the selected language differs from the loaded one, so many
 * components refreshing after one switch cost a single rebuild. Enabled instances subscribe to a
 * shared language-changed action and disabled ones unsubscribe. SelectLanguage saves the choice to
 * settings and fires that action. GetText returns an empty string for a null, empty or unknown
 * key.
 */
using Core;
using StaticData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class LocalizedText : MonoBehaviour
    {
        private static Dictionary<string, string> s_arDb = new Dictionary<string, string>();
        private static Action s_onLanguageChanged;
        /// <summary>
        /// Starts as NOT_INITED so the first Init with a real selected language builds the table.
        /// </summary>
        private static ELanguage s_eCurrLanguage = ELanguage.NOT_INITED;
        private static ELanguage s_eSelectedLanguage = ELanguage.RU;

        public string m_strKey;
        public bool m_capitalize;
        public bool m_format;
        public static ELanguage Language
        {
            get
            {
                return s_eSelectedLanguage;
            }
        }
        private List<string> m_arDDOptions;

        public static string GetText(string key)
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;

            if (!s_arDb.ContainsKey(key))
                return string.Empty;

            return s_arDb[key];
        }

        private string GetTextAndApplyModificators(string key)
        {
            string strValue;
            if (m_format)
            {
                // With m_format the key has the form "format;key1;key2". The first part is the
                // format string itself, not looked up; the rest are looked up and passed as
                // arguments. For example, "{0}: {1};A;B" with A → "Hp" and B → "50" gives "Hp:
                // 50".
                string[] keys = key.Split(new string[] { ";" }, System.StringSplitOptions.None);
                string baseString = keys[0];
                object[] args = new object[keys.Length - 1];
                for (int i = 0; i < args.Length; i++)
                {
                    args[i] = GetText(keys[i + 1]);
                }
                strValue = string.Format(baseString, args);
            }
            else
            {
                strValue = GetText(key);
            }

            if (m_capitalize)
            {
                // ToUpper uses the current culture's casing rules.
                strValue = strValue.ToUpper();
            }

            return strValue;
        }

        public static void SelectLanguage(ELanguage eLang)
        {
            s_eSelectedLanguage = eLang;
            GameSettings.SaveSetting(data =>
            {
                // The language is saved as a byte, so its enum value must fit in 0..255.
                data.m_language = (byte)s_eSelectedLanguage;
                return data;
            });
            if (s_onLanguageChanged != null)
                s_onLanguageChanged();
        }

        static void Init()
        {
            // Compares against the language actually loaded, so repeated calls from many
            // components rebuild at most once per change.
            if (s_eCurrLanguage != s_eSelectedLanguage)
            {
                s_eCurrLanguage = s_eSelectedLanguage;
                s_arDb.Clear();
                foreach (var pair in StaticDb.Instance.text)
                {
                    switch (s_eCurrLanguage)
                    {
                        case ELanguage.RU:
                        {
                            // Add throws on a duplicate key, so text keys in the static data must
                            // be unique. A current language other than RU, EN or PL leaves the
                            // table empty.
                            s_arDb.Add(pair.Value.key.Value, pair.Value.ru.Value);
                            break;
                        }
                        case ELanguage.EN:
                        {
                            s_arDb.Add(pair.Value.key.Value, pair.Value.en.Value);
                            break;
                        }
                        case ELanguage.PL:
                        {
                            s_arDb.Add(pair.Value.key.Value, pair.Value.pl.Value);
                            break;
                        }
                    }
                }
            }
        }

        void OnEnable()
        {
            // Refreshes before subscribing so the text is correct even if the language changed
            // while this component was disabled.
            OnChangeLanguage();
            s_onLanguageChanged += OnChangeLanguage;
        }

        void OnChangeLanguage()
        {
            Init();

            if (GetComponent<Text>() != null)
            {
                GetComponent<Text>().text = GetTextAndApplyModificators(m_strKey);
            }
            if (GetComponent<Dropdown>() != null)
            {
                var view = GetComponent<Dropdown>();
                // The original option texts are captured once and kept as keys, because the
                // options themselves get overwritten with translated text; later refreshes
                // translate from these keys.
                if (m_arDDOptions == null)
                {
                    m_arDDOptions = new List<string>();
                    foreach (var option in view.options)
                    {
                        m_arDDOptions.Add(option.text);
                    }
                }
                // The option list must keep the length it had at capture, or m_arDDOptions[i] goes
                // out of range.
                for (int i = 0; i < view.options.Count; i++)
                {
                    view.options[i].text = GetTextAndApplyModificators(m_arDDOptions[i]);
                }
                // Moving the value to 0, then 1, then back guarantees at least one actual change,
                // so the dropdown refreshes its shown caption with the new text.
                var value = view.value;
                view.value = 0;
                view.value = 1;
                view.value = value;
            }
        }

        void OnDisable()
        {
            s_onLanguageChanged -= OnChangeLanguage;
        }
    }
}
