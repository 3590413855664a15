/*
 * Confirmation dialog for removing a friend. Setup fills the localized warning with the friend's
 * name and stores the confirm callback. Either button hides the dialog, and only OK runs the
 * callback first.
 */
using System;
using Core;
using MMO.Client.Unity.Allevik;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class RemoveFriendDlg : MonoBehaviour
    {
        public Text m_WarningText;

        private Action m_OkCallback;
        public void OnPressOk()
        {
            if (m_OkCallback != null)
            {
                m_OkCallback();
            }            
            this.gameObject.SetActive(false);
        }

        public void OnPressCancel()
        {
            this.gameObject.SetActive(false);
        }

        public void Setup(FriendInfo friendInfo, System.Action okCallback)
        {
            m_WarningText.text = string.Format(LocalizedText.GetText("LABLE.FRIEND.DELETE"), friendInfo.name);
            m_OkCallback = okCallback;
        }
    }
}
