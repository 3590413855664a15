/*
 * Search result row holding a shown name and its account id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Social
{
    public class FindFriendItem : MonoBehaviour
    {
        public Text m_name;
        public int AccId { get; set; }
    }
}
