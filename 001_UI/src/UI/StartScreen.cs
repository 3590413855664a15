using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MMO.Client.Unity.Allevik;
using MMO.Common;
using MMO.Common.Operations;
using Managers;
using Allevik;
using UI;
using Utils;
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class StartScreen : MonoBehaviour
    {
        static EError s_error = EError.NONE;
        public Transform m_startState;
        public Transform m_loginFauled;
        public Transform m_optionsDlgPref;
        public Transform m_message;
        public Text m_messageText;
        public Transform m_connectFauledDlg;
        public LoginPasswordView m_loginPasswordPrefab;
        public TextDialog m_textDialogPrefab;
        public Transform enterPanel;
        List<Button> m_enterButtons;

        public Transform progressPanel;
        public Text progressText;
        public Image progressBar;
        public Color progressColorLerp;
        Color m_firstColor;
        float m_profgressLast;
        float m_progressNow;

        public IAP InApp { get { return m_inapp; } }

        private readonly HashSet<string> s_regularHosts = new HashSet<string>() { "primary-host.example", "secondary-host.example" };
        private static string RegionHost
        {
            get { return PlayerPrefs.GetString("REGION_HOST_NAME", "primary-host.example"); }
            set
            {
                PlayerPrefs.SetString("REGION_HOST_NAME", value);
                PlayerPrefs.Save();
            }
        }

        public static bool AutoLogin
        {
            get { return GameSettings.SettingsDataStorage.m_autoLogin > 0; }
            set { GameSettings.SaveSetting(data => { data.m_autoLogin = (byte)(value ? 1 : 0); return data; }); }
        }

        public void OnPressLoginFromNative()
        {
            foreach (var btn in m_enterButtons)
            {
                btn.interactable = false;
            }

            StartCoroutine(OnUMConnect());
        }
        public void OnCloseInternetError()
        {
            m_connectFauledDlg.gameObject.SetActive(false);
        }
        IEnumerator OnUMConnect()
        {
            if (!ServerManager.Instance.IpIsDeterminated)
            {
                SetProgress(0.15f, LocalizedText.GetText("LOADING.DETERMINATEIP"));
                ServerManager.Instance.DeterminateIp();
                yield return null;
                yield return new WaitForSeconds(1.5f);

                float timeToResolveIp = 25; // timeout 25 sec.
                while (!ServerManager.Instance.IpIsDeterminated)
                {
                    if (timeToResolveIp <= 0)
                    {
                        m_connectFauledDlg.gameObject.SetActive(true);
                        m_connectFauledDlg.transform.SetAsLastSibling();
                        foreach (var btn in m_enterButtons)
                        {
                            btn.interactable = true;
                        }
                        yield break;
                    }

                    yield return null;
                    timeToResolveIp -= Time.smoothDeltaTime;
                }
                SetProgress(0.55f, LocalizedText.GetText("LOADING.IPGETED"));
                yield return null;
            }

            yield return null;

            SetConnectionState(true);

            SetProgress(0.9f, LocalizedText.GetText("LOADING.CONNECT"));

            ConnectToServerFromNative();

            float timeToConnect = 25; // timeout 25 sec.
            while (timeToConnect > 0 && RcClient.Instance.ConnectState != ERcConnectState.CONNECT)
            {
                yield return null;
                timeToConnect -= Time.smoothDeltaTime;
            }
            if (RcClient.Instance.ConnectState == ERcConnectState.CONNECT)
            {
                yield break;
            }

            m_connectFauledDlg.gameObject.SetActive(true);
            m_connectFauledDlg.transform.SetAsLastSibling();
            foreach (var btn in m_enterButtons)
            {
                btn.interactable = true;
            }
        }
        public void OnPressShowLoginFromPassword()
        {
            RcClient.Instance.OnChangeConnectState -= RcClient_OnChangeConnectState;
            UIManager.Instance().ShowDialog(m_loginPasswordPrefab, LocalizedText.GetText("START_SCREEN.BTN.ENTER_WITH_PASSWORD"), (passwordView, window) => passwordView.Show(window, this));
        }
        public void OnPressCloseMessage()
        {
            m_message.gameObject.SetActive(false);
        }
        public void OnOpenFB()
        {
            Application.OpenURL("https://www.facebook.com/examplegame/");
        }
        public void OnOpenVK()
        {
            Application.OpenURL("https://vk.com/examplegame");
        }
        public void OnOpenTW()
        {
            Application.OpenURL("https://twitter.com/ExampleGame");
        }
        public void OnOpenInstagram()
        {
            Application.OpenURL("https://www.instagram.com/examplegame/");
        }
        public void OnOpenEveryPlay()
        {
            if(Everyplay.IsSupported())
                Everyplay.Show();
            else 
                Application.OpenURL("https://everyplay.com/example-game/home");
        }
        public void OnPressRefrash()
        {
            UIManager.Instance().LoadScene(Application.loadedLevelName);
        }

        public void OnPressUpdate()
        {

            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
        }
        public void OnPressCancelLogin()
        {
            if (SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
            {
                UIManager.Instance().LoadScene(Application.loadedLevelName);
            }

            RcClient.Instance.Disconnect();
        }
        //---------------------------------
        public void ShowOptionsDlg()
        {
            UIManager.Instance().ShowOptions();
        }
        //---------------------------------
        void ClearProgress()
        {
            progressPanel.gameObject.SetActive(false);
            progressBar.fillAmount = 0;
            m_progressNow = 0.0f;
            m_profgressLast = 0.0f;
            progressText.text = string.Empty;
        }
        void SetProgress(float amount,string text)
        {
            if (!progressPanel.gameObject.activeSelf)
                progressPanel.gameObject.SetActive(true);

            if(m_progressNow > 0.0f)
            {
                m_profgressLast = m_progressNow;
            }

            m_progressNow = amount;
            progressText.text = text;
        }
        //---------------------------------
        void Start()
        {
            m_firstColor = progressBar.color;
            ClearProgress();
            m_enterButtons = new List<Button>();
            m_enterButtons = enterPanel.GetComponentsInChildren<Button>().ToList();
            m_inapp = IAP.Instance;
            if (!m_inapp.Inited)
            {
                m_inapp.onInitComplite += OnBilingInited;
                m_inapp.Init();
            }


            Application.targetFrameRate = 25;

            m_loginFauled.gameObject.SetActive(false);
            m_connectFauledDlg.gameObject.SetActive(false);

            RcClient.Instance.OnChangeConnectState += RcClient_OnChangeConnectState;
            StartCoroutine(CheckVersion());
            StartCoroutine(CheckMessage());
            GameSettings.ApplySound();
            GameSettings.ApplyRenderQuality();

            UM_AdManager.Init();
            UM_AdManager.LoadInterstitialAd();

            StocksManager.Instance.Init();
            ServerManager.Instance.TryToShowHostChooseWindow();

            StartCoroutine(AutoLoginCor());
        }

        IEnumerator AutoLoginCor()
        {
            if (!AutoLogin)
                yield break;

            AutoLogin = false;
            yield return new WaitForSeconds(0.03f);
            OnPressLoginFromNative();
        }

        //-------------------------------
        IEnumerator CheckVersion()
        {
            var www = new WWW("http://primary-host.example/rest/10/versionex.php?v=" + Login.PROTOCOL_ID);
            while (!www.isDone)
            {
                yield return www;
            }
            if (www.error != null)
            {
                GoogleAnalytics.Client.SendEventHit("Error", "WWW", www.error);
                m_connectFauledDlg.gameObject.SetActive(true);
            }
            else
            {
                if (Login.PROTOCOL_ID != www.text)
                {
                    GoogleAnalytics.Client.SendEventHit("Error", "PROTOCOL", Login.PROTOCOL_ID);
                    m_loginFauled.gameObject.SetActive(true);
                }
            }

            www.Dispose();
        }
        IEnumerator CheckMessage()
        {
            var www = new WWW("http://primary-host.example/rest/10/message");
            while (!www.isDone)
            {
                yield return www;
            }

            if (www.text.Length > 1)
            {
                m_message.gameObject.SetActive(true);
                m_messageText.text = www.text;
            }

            www.Dispose();
        }
        //---------------------------------

        void UM_OnPlayerConnected()
        {
            Debug.Log("UM-Player Connected");
        }

        //---------------------------------
        void ConnectToServerFromNative()
        {
            
            if (RcClient.Instance.ConnectState != ERcConnectState.CONNECT)
            {
                RcClient.Instance.Connect();
            }
            else
            {
                RcClient_OnChangeConnectState(ERcConnectState.CONNECT);
            }
        }
        //---------------------------------
        void UM_OnPlayerDisconnected()
        {
            Debug.Log("UM-Player Disconnected");
            s_error = EError.PG_DISCONNECT;
            UIManager.Instance().LoadScene(Application.loadedLevelName);
        }


        void OnDestroy()
        {
            // Remove callbacks
            if (m_inapp != null) m_inapp.onInitComplite -= OnBilingInited;
            RcClient.Instance.OnChangeConnectState -= RcClient_OnChangeConnectState;
        }
        //---------------------------------
        Login.ELoginFrom m_eLoginFrom;
        public void RcClient_OnChangeConnectState(ERcConnectState state)
        {
            switch (state)
            {
                case ERcConnectState.CONNECT:
                    {
                        GoogleAnalytics.Client.SendEventHit("Start", "StartLogin", "StartLogin");

                        SetConnectionState(true);

                        MMO.Client.Unity.Operations.Login.SendRequest(RcClient.Instance.Rc, RcClient.Instance.Rc.Guid,
                            m_strLogin,
                            m_strPassword,
                            SystemInfo.deviceUniqueIdentifier,
                            SystemInfo.deviceModel + "|" + SystemInfo.systemMemorySize + "|" + SystemInfo.operatingSystem,
                            m_eLoginFrom,
                            Login_Response);
                    }
                    break;

                case ERcConnectState.DISCONNECT:
                    {
                        SetConnectionState(false);
                    }
                    break;

                case ERcConnectState.WAITING_FOR_CONNECT:
                    {
                        SetConnectionState(true);
                    }
                    break;
            }
        }
        private bool m_bWaitBiling;
        private IAP m_inapp;
        void OnBilingInited(bool bInited)
        {
            if(m_bWaitBiling)
            {
                UIManager.Instance().LoadScene("MainHangar");
                this.gameObject.SetActive(false);
            }
        }
        IEnumerator WaitingBilingDelay()
        {
            yield return new WaitForSeconds(3);
            GoogleAnalytics.Client.SendEventHit("Start", "MainHangar", "MainHangar");
            UIManager.Instance().LoadScene("MainHangar");
            this.gameObject.SetActive(false);
        }
        //---------------------------------
        void Login_Response(IOperationHandler handler, EOpRet retCode)
        {
            var opHandler = handler as MMO.Client.Unity.Operations.Login.Handler;
            if ((retCode == EOpRet.SUCCESS) && (opHandler.Response.m_eLoginType == ELoginType.eNORMAL))
            {
                GoogleAnalytics.Client.SendEventHit("Start", "LoginSuccess", "LoginSuccess");
                Debug.Log("Login SUCCESS");
                m_loginFauled.gameObject.SetActive(false);
                if(m_inapp.Inited)
                {
                    GoogleAnalytics.Client.SendEventHit("Start", "MainHangar", "MainHangar");
                    UIManager.Instance().LoadScene("MainHangar");
                    this.gameObject.SetActive(false);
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
                Debug.Log("Login FAULED, code:" + retCode.ToString());
                foreach (var btn in m_enterButtons)
                {
                    btn.interactable = true;
                }
                if (opHandler.Response.m_eLoginType == ELoginType.eFAULED)
                {
                    SetConnectionState(false);
                }
                else if (opHandler.Response.m_eLoginType == ELoginType.ePROTOCOL_ERROR)
                {
                    SetConnectionState(false);
                    m_loginFauled.gameObject.SetActive(true);
                }
            }

            // запрашиваем дейлибонус
            MMO.Client.Unity.Operations.Cl2Rc_GetDailyBonus.SendRequest(RcClient.Instance.Rc, null);
		}

        //---------------------------------
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
        //------------------------------
        void FixedUpdate()
        {
            if (progressPanel.gameObject.activeSelf)
            {
                progressBar.color = Color.Lerp(m_firstColor, progressColorLerp, Mathf.PingPong(Time.time, 0.5f));
                progressBar.fillAmount = Mathf.LerpUnclamped(progressBar.fillAmount, m_progressNow, Time.fixedDeltaTime * 3.0f);
            }
        }
        //---------------------------------
        string m_strLogin;
        string m_strPassword;
        ModalWindow m_connectingWindow;
        void SetConnectionState(bool connection)
        {
            if (connection)
            {
                if (m_connectingWindow == null)
                {
#if ENABLE_CONNECTING
                    m_connectingWindow = UIManager.Instance().ShowDialog(m_textDialogPrefab, "Подключение к серверу...");
#endif
                }
            }
            else
            {
                if (m_connectingWindow != null)
                    m_connectingWindow.Close();
                m_connectingWindow = null;
            }
        }
        //---------------------------------
    }
}
