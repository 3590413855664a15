/*
 * Runs the player-info popup. SetupData stores the modal window, shows the wait indicator and
 * requests the user's info by id. The response fills in the name, the online flag and a level name
 * derived from XP. The add-friend button shows only when the user is online; pressing it sends an
 * add request with no callback and closes the window 5 seconds later.
 */
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Allevik;
using MMO.Common;

using UnityEngine;
using UnityEngine.UI;

namespace UI.Social
{
  public class UserInfoDlg : MonoBehaviour
  {
    public Text m_name;
    public Text m_online;
    public Text m_level;
    public Transform m_wait;
    public Button m_addFriendButton;
    public Button m_closeButton;
    public bool Online { get; set; }

    public int UserId { get; set; }

    ModalWindow m_modalWindow;

    public void SetupData(int userId, ModalWindow modalWindow)
    {
      m_modalWindow = modalWindow;
      SetWait(true);
      Cl2Rc_GetUserInfo.SendRequest(Allevik.RcClient.Instance.Rc, userId, OnResiveShowUserInfo);
      modalWindow.SetButtonClosable(m_closeButton);
      UserId = userId;
    }

    private void OnResiveShowUserInfo(IOperationHandler handler, EOpRet retCode)
    {
      // On failure the wait indicator stays on.
      if (retCode != EOpRet.SUCCESS)
        return;
      
      var concreteHandler = handler as Cl2Rc_GetUserInfo.Handler;
      if (concreteHandler != null)
      {
        Online = concreteHandler.Response.m_online;
        // Online is set before SetWait so the button's visibility uses the received value.
        SetWait(false);
        m_name.text = concreteHandler.Response.m_name;
        m_online.text = concreteHandler.Response.m_online.ToString();
        m_level.text = Core.Game.Instance.Xp2LevelName(concreteHandler.Response.m_xp);
      }
    }

    public void SetWait(bool bWait)
    {
      m_wait.gameObject.SetActive(bWait);
      m_addFriendButton.gameObject.SetActive(Online);
    }

    private void ActivateAddFriendButton()
    {
      m_modalWindow.Close();
    }
    
    public void OnPressAddToFriend()
    {
      m_wait.gameObject.SetActive(true);
      m_addFriendButton.gameObject.SetActive(false);
      Cl2Rc_TryAddFriend.SendRequest(Allevik.RcClient.Instance.Rc, UserId, null);
      // Called by method name; after 5 seconds it closes the window stored by SetupData.
      Invoke("ActivateAddFriendButton", 5);
    }
  }

}
