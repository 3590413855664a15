/*
 * Runs the login-and-password form. On Start it restores the saved login, and the password too if
 * saving was on, then listens for connection-state changes from the client singleton. Pressing
 * login either starts a connection or, if the client is already connected, goes straight to the
 * connected path. That path sends a login request with the hashed password and a device
 * description. A successful response saves the credentials and loads MainHangar, at once or after
 * a 3-second wait when in-app billing is not yet initialised; a failure shows error UI. While
 * connecting, a single dialog is shown and tracked in m_connectingWindow.
 */
using UI.Buttons;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Allevik;
using MMO.Common;
using MMO.Common.Operations;
using Login = MMO.Client.Unity.Operations.Login;
using Cl2Rc_GetDailyBonus = MMO.Client.Unity.Operations.Cl2Rc_GetDailyBonus;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UI
{
  public class LoginPasswordView : MonoBehaviour
  {
    /// <summary>
    /// Decides both whether Start restores the password and whether a successful login stores it.
    /// </summary>
    public Toggle m_savePassword;

    public InputField m_login;
    public InputField m_password;
    public Text m_errorText;

    ModalWindow m_modalWindow;
    StartScreen m_startScreen;
    /// <summary>
    /// The connecting dialog currently open; null means none is open, so SetConnectionState opens
    /// at most one.
    /// </summary>
    ModalWindow m_connectingWindow;

    bool m_bWaitBiling;

    /// <summary>
    /// Record kept under the "LOGIN_PASSWORD_STORAGE" key; m_savePassword is 1 when the password is
    /// kept and 0 otherwise.
    /// </summary>
    [System.Serializable]
    struct LoginPasswordData
    {
      public byte m_savePassword;
      public string m_loginV2;
      public string m_passwordV2;
    }

    /// <summary>
    /// Returned by LoadStruct when nothing is stored: empty login and password, with saving off.
    /// </summary>
    private static LoginPasswordData s_loginPasswordDefault = new LoginPasswordData
     {
       m_loginV2 = string.Empty,
       m_passwordV2 = string.Empty,
       m_savePassword = 0,
     };

    /// <summary>
    /// Each read returns a fresh struct copy, so changes must be written back with SaveStruct, as
    /// Login_Response does.
    /// </summary>
    static LoginPasswordData LoginPasswordStorage
    {
      get
      {
        return LocaleStorage.Instance.LoadStruct<LoginPasswordData>("LOGIN_PASSWORD_STORAGE", s_loginPasswordDefault);
      }
    }

    /// <summary>
    /// Sets up the host window's buttons and stores startScreen, which SetConnectionState and
    /// Login_Response use later, so Show must run before any login attempt.
    /// </summary>
    public void Show(ModalWindow window, StartScreen startScreen)
    {
      window.SetAreaClosable();

      // The callback is empty; the Support component added below sits on the same button object.
      window.SetNoButtonCallbackAndName(() => { }, LocalizedText.GetText("BUTTON.I_CANT_LOGIN").ToUpper());

      var supportComponent = window.m_noButton.gameObject.AddComponent<Support>();
      supportComponent.m_strSubject = "Password entrance";
      supportComponent.m_strBody = "Password entrance";

      window.SetOkayButtonCallbackAndName(OnPressLoginFromPassword
        , LocalizedText.GetText("BUTTON.LOGIN").ToUpper());

      m_startScreen = startScreen;
    }

    void Start()
    {
      LoginPasswordData storageData = LoginPasswordStorage;

      // Only the stored byte 1 turns the toggle on; any other value leaves it off.
      m_savePassword.isOn = (storageData.m_savePassword == 1);
      m_login.text = storageData.m_loginV2;

      // The login is always restored, but the password only when saving was on.
      if (m_savePassword.isOn)
      {
        m_password.text = storageData.m_passwordV2;
      }

      // Removed again in OnDestroy so the singleton's event does not call into a destroyed view.
      Allevik.RcClient.Instance.OnChangeConnectState += RcClient_OnChangeConnectState;
    }

    void OnDestroy()
    {
      Allevik.RcClient.Instance.OnChangeConnectState -= RcClient_OnChangeConnectState;
    }

    void RcClient_OnChangeConnectState(ERcConnectState state)
    {
      switch (state)
      {
        // A login request goes out every time CONNECT is reported, including the direct call from
        // OnPressLoginFromPassword.
        case ERcConnectState.CONNECT:
          GoogleAnalytics.Client.SendEventHit("Start", "StartLogin", "StartLogin");
          SetConnectionState(true);
          // Only the String.Hash of the password is sent; the device text joins model, memory size
          // and OS with "|", and the source is always Android.
          Login.SendRequest(Allevik.RcClient.Instance.Rc, Allevik.RcClient.Instance.Rc.Guid,
            m_login.text,
            MMO.Common.Utils.String.Hash(m_password.text),
         SystemInfo.deviceUniqueIdentifier,
            SystemInfo.deviceModel + "|" + SystemInfo.systemMemorySize + "|" + SystemInfo.operatingSystem,
            MMO.Common.Operations.Login.ELoginFrom.Android, Login_Response);

          break;
        case ERcConnectState.DISCONNECT:
          SetConnectionState(false);
          break;
        // Shows the connecting dialog while waiting; DISCONNECT above closes it.
        case ERcConnectState.WAITING_FOR_CONNECT:
          SetConnectionState(true);
          break;
      }
      
    }

    private void OnPressLoginFromPassword()
    {
      GoogleAnalytics.Client.SendEventHit("Start", "LoginFromPassword", "On Press LoginFromPassword");
      // When not connected, Connect is requested and the login follows once the event reports
      // CONNECT; otherwise the handler is called directly so the request goes out now.
      if (Allevik.RcClient.Instance.ConnectState != ERcConnectState.CONNECT)
      {
        // try connect
        Allevik.RcClient.Instance.Connect();
      }
      else
      {
        RcClient_OnChangeConnectState(ERcConnectState.CONNECT);
      }
    }

    /// <summary>
    /// Login response with handler.
    /// </summary>
    /// <param name="handler">Operation response handler.</param>
    /// <param name="retCode">Return code of operation execute.</param>
    private void Login_Response(IOperationHandler handler, EOpRet retCode)
    {
      // The connecting dialog is closed first, whatever the result.
      SetConnectionState(false);

      var concreteHandler = handler as Login.Handler;
      // Success needs both SUCCESS and the normal login type; anything else takes the failure
      // branch.
      if (retCode == EOpRet.SUCCESS && concreteHandler.Response.m_eLoginType == ELoginType.eNORMAL)
      {
        GoogleAnalytics.Client.SendEventHit("Start", "LoginSuccess", "LoginSuccess");
        Debug.Log("Login SUCCESS");
        m_errorText.gameObject.SetActive(false);
        // save login method
        LoginPasswordData storageData = LoginPasswordStorage;

        storageData.m_loginV2 = m_login.text;

        // With the toggle off the stored password is overwritten with empty, so an earlier saved
        // password is dropped.
        storageData.m_passwordV2 = m_savePassword.isOn ? m_password.text : string.Empty;

        storageData.m_savePassword = m_savePassword.isOn ? (byte)1 : (byte)0;

        LocaleStorage.Instance.SaveStruct<LoginPasswordData>("LOGIN_PASSWORD_STORAGE", storageData);

        // If billing is already initialised, MainHangar loads now and this view hides; otherwise
        // the coroutine waits.
        if (m_startScreen.InApp.Inited)
        {
          GoogleAnalytics.Client.SendEventHit("Start", "MainHangar", "MainHangar");
          UIManager.Instance().LoadScene("MainHangar");
          gameObject.SetActive(false);
        }
        else
        {
          GoogleAnalytics.Client.SendEventHit("Start", "LoginSuccess.WaitBilling", "LoginSuccess.WaitBilling");
          Debug.Log("Login SUCCESS - wait billing");
          StartCoroutine(WaitingBilingDelay());
          m_bWaitBiling = true;
        }
        
      }
      else
      {
        GoogleAnalytics.Client.SendEventHit("Start", "LoginFauled", retCode.ToString());
        Debug.Log("Login FAULED, code:" + retCode);

        // Only account-not-found and banned show UI; other failure types are only logged.
        if (concreteHandler.Response.m_eLoginType == ELoginType.eNOT_FOUND_ACCOUNT)
        {
          m_errorText.gameObject.SetActive(true);
        }
        else if (concreteHandler.Response.m_eLoginType == ELoginType.eACCOUNT_BANED)
        {
          m_startScreen.m_loginFauled.gameObject.SetActive(true);
        }
      }

      // Sent after every login response, success or failure, with no callback.
      Cl2Rc_GetDailyBonus.SendRequest(Allevik.RcClient.Instance.Rc, null);

    }

    private IEnumerator WaitingBilingDelay()
    {
      // After 3 seconds MainHangar loads whether or not billing has initialised in the meantime.
      yield return new WaitForSeconds(3);
      GoogleAnalytics.Client.SendEventHit("Start", "MainHangar", "MainHangar");
      UIManager.Instance().LoadScene("MainHangar");
      
    }



    /// <summary>
    /// true opens a connecting dialog unless one is already tracked; false closes the tracked one
    /// and forgets it.
    /// </summary>
    void SetConnectionState(bool connection)
    {
      if (connection)
      {
        if (m_connectingWindow == null)
        {
          UIManager.Instance().ShowDialog<TextDialog>(m_startScreen.m_textDialogPrefab,
            (textDialog, modalWindow) =>
              {

                textDialog.SetView(string.Empty, LocalizedText.GetText("LABLE.CONNECT_TO_SERVER"));
                textDialog.NameAndSetHandlerButton(LocalizedText.GetText("BUTTON.CANCEL"), ()=>
                {
                  // Cancel reloads the active scene only when the game service manager is not
                  // connected, and in every case disconnects the client.
                  if (UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
                  {
                    UIManager.Instance().LoadScene(SceneManager.GetActiveScene().name);
                  }

                  Allevik.RcClient.Instance.Disconnect();

                });

                m_connectingWindow = modalWindow;
                
              });
        }
      }
      else
      {
        if (m_connectingWindow != null)
        {
          m_connectingWindow.Close();
          
        }
        // Cleared even when no window was open, so the next true always opens a new one.
        m_connectingWindow = null;
      }
    }
  }
}
