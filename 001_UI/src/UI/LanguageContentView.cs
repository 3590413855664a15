using System;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// One language of the language list and the view that marks it as the chosen one.
    /// </summary>
    [Serializable]
    public class LanguageContentView
    {
        public ELanguage m_eName;
        public Transform m_view;
    }
}
