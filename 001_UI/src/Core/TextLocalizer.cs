using UI;

namespace Core
{
    /// <summary>
    /// Long texts (codex bodies) of the text table in the language that LocalizedText has
    /// selected, read at each call so a change of language shows at once.
    /// </summary>
    public class TextLocalizer
    {
        private static TextLocalizer s_instance;

        public static TextLocalizer Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new TextLocalizer();
                return s_instance;
            }
        }

        /// <summary>
        /// A key missing from the table gives an empty string.
        /// </summary>
        public string GetText(string key)
        {
            foreach (var text in StaticDb.Instance.text.Values)
            {
                if (text.key.Value != key)
                    continue;

                switch (LocalizedText.Language)
                {
                    case ELanguage.EN:
                        return text.en.Value;
                    case ELanguage.PL:
                        return text.pl.Value;
                    default:
                        return text.ru.Value;
                }
            }
            return string.Empty;
        }
    }
}
