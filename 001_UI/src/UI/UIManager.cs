/*
 * Central entry point for modal dialogs and overlays on the scene's canvas. Every dialog goes
 * through AllocateModalWindow, which reuses an inactive ModalWindow under the _DialogKeeper object
 * or creates a new one. Prefab content is placed into that window, and its header and buttons are
 * set before Show. The Canvas and DialogKeeper lookups are cached, and LoadScene clears both
 * caches so the next scene's objects are found. On loading MainHangar, it shows a finished vehicle
 * upgrade at once and then subscribes for later ones. It also shows and hides the shared process
 * view.
 */
using System;
using Core;
using Allevik;
using UI.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MMO.Common.Operations;

namespace UI
{
    public class UIManager : MonoBehaviour
    {
        public GameObject m_modalWindowPrefab;
        public GameObject m_modalKeeper;
        public GameObject m_lackOfGameCurrency;
        public GameObject m_upgradeNotification;
        public GameObject m_proccessPrefab;

        public OptionsDlg m_options;

        public TextDialog m_textDialogPrefab;

        private Canvas m_canvas;
        public Canvas Canvas
        {
            // Cached after the first lookup; LoadScene clears the cache.
            get { return m_canvas ?? (m_canvas = FindObjectOfType<Canvas>()); }
        }

        private Transform m_dialogKeeper;
        /// <summary>
        /// Finds the canvas child named _DialogKeeper or creates one from m_modalKeeper. It then
        /// moves the keeper to last sibling on every access, so dialogs draw above the rest of the
        /// canvas.
        /// </summary>
        private Transform DialogKeeper
        {
            get
            {
                if (m_dialogKeeper == null)
                {
                    m_dialogKeeper = Canvas.transform.Find("_DialogKeeper");
                    if (m_dialogKeeper == null)
                    {
                        var keeper = Instantiate(m_modalKeeper);
                        keeper.transform.SetParent(Canvas.transform, false);
                        m_dialogKeeper = keeper.transform;
                    }
                }
                m_dialogKeeper.SetAsLastSibling();
                return m_dialogKeeper;
            }
        }

        private static UIManager s_manager;

        /// <summary>
        /// Searches the scene for a UIManager on first use when none is stored. If none exists, it
        /// logs an error and returns null.
        /// </summary>
        public static UIManager Instance()
        {
            if (s_manager == null)
            {
                s_manager = FindObjectOfType(typeof (UIManager)) as UIManager;
                if (s_manager == null)
                {
                    Debug.LogError("There needs to be one active UIManager script on a GameObject in your scene.");
                }
            }

            return s_manager;
        }

        void Awake()
        {
            SingletonUtils.SetupSingleton(ref s_manager, this);
        }

        SelectCharacterScreen SelectCharacterScreen
        {
            get { return FindObjectOfType<SelectCharacterScreen>(); }
        }

        /// <summary>
        /// The buy button opens the coins shop through the HangarController on the canvas. When the
        /// canvas has none, the button only closes the window, because the ShowDialog wrapper
        /// closes before it runs the callback. Show gets true here and false in the cubes variant.
        /// </summary>
        public void ShowDialogOfLackCoins(int needCount)
        {
            var window = ShowDialog<GameCurrencyInfo>(m_lackOfGameCurrency,
                LocalizedText.GetText("MODAL.LACK_OF_COINS"),
                LocalizedText.GetText("GETMONEY.BUTTON.BUY_COINS"), () =>
                {
                    var controller = Canvas.GetComponent<HangarController>();
                    if (controller == null)
                        return;
                    controller.m_navigationController.OnOpenCoinsShop();
                }, LocalizedText.GetText("BUTTON.BACK"), null);

            window.Show(true, needCount);
        }

        public void ShowDialogOfLackCubes(int needCount)
        {
            var window = ShowDialog<GameCurrencyInfo>(m_lackOfGameCurrency,
                LocalizedText.GetText("MODAL.LACK_OF_MONEY"),
                LocalizedText.GetText("GETMONEY.BUTTON.BUY_CUBES"), () =>
                {
                    var controller = Canvas.GetComponent<HangarController>();
                    if (controller == null)
                        return;
                    controller.m_navigationController.OnOpenMoneyShop();
                }, LocalizedText.GetText("BUTTON.BACK"), null);

            window.Show(false, needCount);
        }

        /// <summary>
        /// ApplySettings is attached to both the close area and the back button, so settings are
        /// applied whichever way the window closes.
        /// </summary>
        public void ShowOptions()
        {
            ShowDialog(m_options, string.Empty, (options, window) =>
            {
                window.SetAreaClosable();
                window.SetButtonClosable(options.m_backButton);
                window.m_closeArea.onClick.AddListener(options.ApplySettings);
                options.m_backButton.onClick.AddListener(options.ApplySettings);
            });
        }

        /// <summary>
        /// Header-only message with no buttons, closed by clicking the area. A positive
        /// autoClosingTime also schedules ModalWindow.Close by name through Invoke; 0 or less
        /// leaves it open.
        /// </summary>
        public void ShowDialog(string header, float autoClosingTime = 0.0f)
        {
            var window = AllocateModalWindow();
            window.m_buttonsContainer.gameObject.SetActive(false);
            window.m_header.text = header;
            window.SetAreaClosable();

            if (autoClosingTime > 0.0f)
                window.Invoke("Close", autoClosingTime);

            window.Show();
        }

        /// <summary>
        /// Shows only the okay button and returns the window so the caller can change or close it.
        /// </summary>
        public ModalWindow ShowDialog(string header, UnityAction okayButton, string okayText)
        {
            var modalWindow = AllocateModalWindow();
            modalWindow.m_buttonsContainer.gameObject.SetActive(true);
            modalWindow.m_header.text = header;
            modalWindow.m_noButton.gameObject.SetActive(false);
            modalWindow.SetOkayButtonCallbackAndName(okayButton, okayText);
            modalWindow.Show();
            return modalWindow;
        }

        public void ShowDialog<T>(T componentPrefab, Action<T, ModalWindow> callback)
            where T : Component
        {
            ShowDialog(componentPrefab, string.Empty, callback);
        }

        /// <summary>
        /// Order matters here. Content is instantiated and bound (when it has ModalWindowMember)
        /// before callback runs, and callback runs before Show, so callers configure a ready but
        /// unshown window. The callback is synchronous, and ShowTextDialog relies on that to return
        /// the window.
        /// </summary>
        public void ShowDialog<T>(T componentPrefab, string header, Action<T, ModalWindow> callback)
            where T : Component
        {
            var modalWindow = AllocateModalWindow();
            var component = Instantiate(componentPrefab);
            component.transform.SetParent(modalWindow.m_contentContainer, false);
            modalWindow.m_buttonsContainer.gameObject.SetActive(false);
            modalWindow.m_header.text = header;
            var modalComponent = component.GetComponent<ModalWindowMember>();
            if (modalComponent != null)
            {
                modalComponent.Bind(modalWindow);
            }
            callback(component, modalWindow);
            modalWindow.Show();
        }

        /// <summary>
        /// modalWindowRefCallback runs right after allocation, before any content exists, so
        /// callers can capture the window. T is read from the content's root object only.
        /// </summary>
        public T ShowDialog<T>(GameObject contentPrefab, string header, Action<ModalWindow> modalWindowRefCallback)
        {
            var modalWindow = AllocateModalWindow();
            modalWindowRefCallback(modalWindow);
            var component = Instantiate(contentPrefab);
            component.transform.SetParent(modalWindow.m_contentContainer, false);
            modalWindow.m_buttonsContainer.gameObject.SetActive(false);
            modalWindow.m_header.text = header;

            modalWindow.Show();

            return component.GetComponent<T>();
        }

        /// <summary>
        /// Each button closes the window first and then runs its callback if one was given. Each
        /// label is the first Text found under its button.
        /// </summary>
        public T ShowDialog<T>(GameObject contentPrefab, string header, string okayText, Action okayCallback, string closeText, Action closeCallback)
        {
            var modalWindow = AllocateModalWindow();
            var content = Instantiate(contentPrefab);
            content.transform.SetParent(modalWindow.m_contentContainer, false);
            modalWindow.m_header.text = header;
            modalWindow.m_okayButton.GetComponentInChildren<Text>().text = okayText;
            modalWindow.m_noButton.GetComponentInChildren<Text>().text = closeText;

            modalWindow.m_okayButton.onClick.AddListener(() =>
            {
                modalWindow.Close();
                if (okayCallback != null)
                    okayCallback();
            });

            modalWindow.m_noButton.onClick.AddListener(() =>
            {
                modalWindow.Close();
                if (closeCallback != null)
                    closeCallback();
            });

            modalWindow.Show();

            return content.GetComponent<T>();
        }

        /// <summary>
        /// An inactive window under DialogKeeper is reset with SetupDefaults, activated and moved
        /// to last sibling, so it draws above any open dialog. Only when none is found is a new
        /// window instantiated from m_modalWindowPrefab under the keeper.
        /// </summary>
        private ModalWindow AllocateModalWindow()
        {
            ModalWindow avaliableWindow = null;

            DialogKeeper.ForEach<ModalWindow>(window =>
            {
                if (!window.gameObject.activeSelf)
                {
                    avaliableWindow = window;
                    return true;
                }
                return false;
            });

            if (avaliableWindow != null)
            {
                avaliableWindow.SetupDefaults();
                avaliableWindow.gameObject.SetActive(true);
                avaliableWindow.transform.SetAsLastSibling();
                return avaliableWindow;
            }

            var modalWindow = Instantiate(m_modalWindowPrefab);
            modalWindow.transform.SetParent(DialogKeeper, false);
            var modalWindowComponent = modalWindow.GetComponent<ModalWindow>();
            modalWindowComponent.SetupDefaults();
            return modalWindowComponent;
        }

        public void CloseCurrentModalWindow()
        {
            ModalWindow currentWindow = null;
            // The callback always returns false and overwrites currentWindow, so the window kept
            // is the last active one the walk reaches.
            DialogKeeper.ForEach<ModalWindow>(window =>
            {
                if (window.gameObject.activeSelf)
                {
                    currentWindow = window;
                }
                return false;
            });
            if (currentWindow != null)
            {
                currentWindow.Close();
            }
        }

        void OnDestroy()
        {
            RcClient.Instance.Rc.OnFihishUpgrade -= CheckForUpgrades;
        }

        /// <summary>
        /// Removing the handler first stops it from being added twice when scenes reload. Only in
        /// MainHangar is finishing forced, a pending upgrade shown at once and the handler
        /// attached.
        /// </summary>
        void OnLevelWasLoaded(int level)
        {
            RcClient.Instance.Rc.OnFihishUpgrade -= CheckForUpgrades;

            if (SceneManager.GetActiveScene().name != "MainHangar")
                return;

            RcClient.Instance.Rc.UpgradeManager.ForceFinishUpgrade = true;
            CheckForUpgrades();

            RcClient.Instance.Rc.OnFihishUpgrade += CheckForUpgrades;
        }

        void CheckForUpgrades()
        {
            // LastUpgradeInfo holds the id at index 0 and the upgrade type at index 1. It is
            // cleared after showing, so each result appears once.
            if (RcClient.Instance.Rc.LastUpgradeInfo != null)
            {
                var type = (EUpgradeType)RcClient.Instance.Rc.LastUpgradeInfo[1];
                var id = RcClient.Instance.Rc.LastUpgradeInfo[0];
                ShowUpgradeNotification(type, id);
                RcClient.Instance.Rc.LastUpgradeInfo = null;
            }
        }

        void ShowUpgradeNotification(EUpgradeType upgradeType, int vehicleId)
        {
            ModalWindow modalWnd = null;
            // The callback runs inside ShowDialog before it returns, so modalWnd is already set
            // when it is passed to dialog.Show.
            var dialog = ShowDialog<UpgradeNotificationInfo>(m_upgradeNotification, LocalizedText.GetText("MODAL.VEHICLE_UPGRADE.DONE"), modalWindow => modalWnd = modalWindow);

            dialog.Show(upgradeType, vehicleId, modalWnd);
        }

        public void ShowProcess()
        {
            // FindObjectOfType skips inactive objects, so a view hidden by HideProcess is not
            // found here, and a new one is instantiated from m_proccessPrefab.
            var view = FindObjectOfType<ProcessView>();
            if (view != null)
            {
                view.gameObject.SetActive(true);
                view.transform.SetAsLastSibling();
            }
            else
            {
                var process = Instantiate(m_proccessPrefab);
                process.transform.SetParent(Canvas.transform, false);
                process.transform.SetAsLastSibling();
            }
        }

        public void HideProcess()
        {
            var view = FindObjectOfType<ProcessView>();
            if (view != null)
            {
                view.gameObject.SetActive(false);
            }
        }

        public ModalWindow ShowTextDialog(string header, UnityAction okayCallback, string okayTextButton)
        {
            // Assigned inside the callback, which runs before ShowDialog returns, so the returned
            // window is set. The okay action runs okayCallback and then closes.
            ModalWindow window = null;
            ShowDialog(m_textDialogPrefab, string.Empty, (dialog, modalWindow) =>
            {
                dialog.SetView(header, string.Empty);
                modalWindow.SetAreaClosable();
                modalWindow.SetOkayButtonCallbackAndName(() =>
                {
                    okayCallback();
                    modalWindow.Close();
                }, okayTextButton);
                modalWindow.m_noButton.gameObject.SetActive(false);
                window = modalWindow;
            });

            return window;
        }

        public void ShowTextDialog(string header, string message)
        {
            ShowDialog(m_textDialogPrefab, string.Empty, (dialog, modalWindow) =>
            {
                dialog.SetView(header, message);
                modalWindow.SetAreaClosable();
            });
        }

        /// <summary>
        /// Does not call SetAreaClosable. The okay button runs okayCallback and then closes the
        /// window.
        /// </summary>
        public void ShowTextDialog(string header, string message, UnityAction okayCallback, string okayTextButton)
        {
            ShowDialog(m_textDialogPrefab, string.Empty, (dialog, modalWindow) =>
            {
                dialog.SetView(header, message);
                modalWindow.SetOkayButtonCallbackAndName(() =>
                {
                    okayCallback();
                    modalWindow.Close();
                }, okayTextButton);
            });
        }

        /// <summary>
        /// callbackHook runs last, after both buttons are set, so it can adjust the dialog or
        /// window. Each button runs its callback before Close.
        /// </summary>
        public void ShowTextDialog(string header, string message, UnityAction okayCallback, string okayTextButton, UnityAction noCallback, string noTextButton, UnityAction<TextDialog, ModalWindow> callbackHook = null)
        {
            ShowDialog(m_textDialogPrefab, string.Empty, (dialog, modalWindow) =>
            {
                dialog.SetView(header, message);
                modalWindow.SetOkayButtonCallbackAndName(() =>
                {
                    okayCallback();
                    modalWindow.Close();
                }, okayTextButton);
                modalWindow.SetNoButtonCallbackAndName(() =>
                {
                    noCallback();
                    modalWindow.Close();
                }, noTextButton);
                if (callbackHook != null)
                {
                    callbackHook(dialog, modalWindow);
                }
            });
        }

        /// <summary>
        /// Message with an empty header. A positive autoClosingTime closes it after that many
        /// seconds by invoking Close by name.
        /// </summary>
        public void ShowTextDialog(string message, float autoClosingTime = 0.0f)
        {
            ShowDialog(m_textDialogPrefab, string.Empty, (dialog, modalWindow) =>
            {
                dialog.SetView(string.Empty, message);
                if (autoClosingTime > 0.0f)
                    modalWindow.Invoke("Close", autoClosingTime);
                modalWindow.SetAreaClosable();
            });
        }

        /// <summary>
        /// Destroys the current canvas and forgets it and the dialog keeper before loading, so
        /// Canvas and DialogKeeper look them up again in the new scene.
        /// </summary>
        public void LoadScene(string sceneName)
        {
            if (m_canvas != null)
                Destroy(m_canvas.gameObject);
            m_canvas = null;
            m_dialogKeeper = null;
            SceneManager.LoadScene(sceneName);
        }
    }
}
