/*
 * Runs the social panel: a friend search by name, accordion sections driven by a
 * HarmonyController, and fade transitions for navigation. Finishing an edit in the search field
 * with at least 3 characters sends a FindFriend request. The response fills the list with one item
 * per returned account id, and clicking an item opens a UserInfoDlg that loads that user's details
 * itself. The controller's opened-element event resizes the search area and calls the section
 * handlers. FadeIn and FadeOut combine the alpha fade with NavigationHelper moves of the panel and
 * its background.
 */
using UI.Navigation;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Allevik;
using MMO.Common;
using MMO.Common.Operations;
using System.Collections.Generic;
using UI.Animations;
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;
using UI.Controls;
using Cl2Rc_FindFriend = MMO.Client.Unity.Operations.Cl2Rc_FindFriend;

namespace UI.Social
{
  public class SocialDlg : MonoBehaviour, IDeepPanelMember, ITransition
  {
    public CanvasGroup m_deepPanelBackground;
    public RectTransform m_findFriendList;
    public Transform m_findFriendNameError;
    public Transform m_findFriendWaitingContent;
    public InputField m_findFrienInput;
    public LayoutElement m_findFriendWrapperLayout;
    public FindFriendItem m_findFriendItemPref;
    public UserInfoDlg m_userInfoDlgPref;
    public HarmonyController m_harmonyController;

    AlphaFadeInOut m_fadeInOut;

    public CanvasGroup DeepPanelBackground
    {
      get { return m_deepPanelBackground; }
    }

    public INavigator Navigator { get; private set; }

    /// <summary>
    /// Fetched lazily so a transition that runs before Awake still finds the component.
    /// </summary>
    AlphaFadeInOut AlphaFadeInOut
    {
      get
      {
        if (m_fadeInOut == null)
        {
          m_fadeInOut = GetComponent<AlphaFadeInOut>();
        }

        return m_fadeInOut;
      }
    }


    void Awake()
    {
      m_fadeInOut = GetComponent<AlphaFadeInOut>();
      // Subscribed in Awake, so section changes are handled from the moment the panel is created.
      m_harmonyController.onElementOpened += OnHarmonyElementOpened;
    }

    public void OnEndEditFindFriendName(string str)
    {
      // The length is read from the input field's text: "ab" shows the name error and sends
      // nothing; "abc" hides the error, shows the waiting content and sends the request.
      bool bNameLongEnough = m_findFrienInput.text.Length >= 3;
      m_findFriendNameError.gameObject.SetActive(!bNameLongEnough);
      m_findFriendWaitingContent.gameObject.SetActive(bNameLongEnough);
      if (!bNameLongEnough)
        return;
      
      Cl2Rc_FindFriend.SendRequest(Allevik.RcClient.Instance.Rc, m_findFrienInput.text, OnResiveUserNames);

    }

    private void OnResiveUserNames(IOperationHandler handler, EOpRet eRet)
    {
      // The waiting indicator is hidden and the list cleared on every response, so a failed or
      // empty search leaves an empty list.
      m_findFriendWaitingContent.gameObject.SetActive(false);

      m_findFriendList.ClearContainer();

      if (eRet != EOpRet.SUCCESS)
        return;
      
      Cl2Rc_FindFriend.Handler concreteHandler = handler as Cl2Rc_FindFriend.Handler;
      if (concreteHandler == null)
        return;

      if (concreteHandler.Response.m_arNames.Count <= 0)
        return;

      Dictionary<int, string> findResult = concreteHandler.Response.m_arNames;
      // The ids become the list that drives FillContainer; each item's name is looked up from the
      // dictionary by its id in the callback.
      List<int> findKeys = new List<int>(findResult.Keys);
      m_findFriendList.FillContainer<int, FindFriendItem>(findKeys, m_findFriendItemPref,
        (id, item, index) =>
                                       {
                                         string name = findResult[id];
                                         item.m_name.text = name;
                                         item.AccId = id;
                                         // The listener reads item.AccId when clicked, so it opens
                                         // the id that was set on that item.
                                         item.GetComponent<Button>().onClick.AddListener(() =>
                                                                                         {
                                                                                           OnPressSelectFindItem(item.AccId);
                                                                                         });

                                       });
          
    }

    private void OnPressSelectFindItem(int iAccId)
    {
      UIManager.Instance().ShowDialog<UserInfoDlg>(m_userInfoDlgPref, (userInfo, window) =>
      {
        userInfo.SetupData(iAccId, window);
      });
    }

    #region Harmony Callback

    void OnHarmonyElementOpened(int element)
    {
      // Reset to 0 first so the search wrapper expands, with flexibleHeight 1, only while element
      // 0 is open; elements 1 and 2 call the friend-list and channel-list handlers.
      m_findFriendWrapperLayout.flexibleHeight = 0;

      if (element == 0)
      {
        m_findFriendWrapperLayout.flexibleHeight = 1;
      }

      if (element == 1)
      {
        OnPressFriendList();
      }

      if (element == 2)
      {
        OnPressChannelList();
      }
    }

    public void OnPressFriendList()
    {
      
    }

    public void OnPressChannelList()
    {
    
    }
    #endregion

    #region Transition

    public void FadeInSameView()
    {
      
    }

    public void FadeIn(INavigator navigator, Transform previousPanel)
    {
      AlphaFadeInOut.FadeIn();

      // previousPanel and the background transform are handed to NavigationHelper alongside the
      // alpha fade.
      NavigationHelper.FadeIn(transform, previousPanel, m_deepPanelBackground.transform);
    }

    public void FadeOut()
    {
      AlphaFadeInOut.FadeOut();

      NavigationHelper.FadeOut(transform, m_deepPanelBackground.transform);
    }
    #endregion
  }
}
