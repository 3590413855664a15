/*
 * Drives a reusable modal dialog. Callers reset it with SetupDefaults, fill in the header, content
 * and up to two buttons through the setters, then call Show; Close is later reached from a button,
 * the close area or code. Show and Close both run the ShowHide coroutine, which waits a frame for
 * layout, shrinks the main window to fit this object's rect when it overflows, fades the
 * CanvasGroup and, for direction None, slides the window horizontally. The CanvasGroup stays
 * non-interactable until a fade finishes. Hiding ends by deactivating the object, which fires and
 * clears the one-shot onDisable callback.
 */
using DG.Tweening;
using UI.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Action = System.Action;

namespace UI
{
 /// <summary>
 /// Only None has a slide animation in ShowHide; Right and Left leave the window in place while it
 /// fades.
 /// </summary>
 public enum ModalMovingDirection
{
    None,
    Right,
    Left
}

public class ModalWindow : MonoBehaviour
{
    #region Public fields

    public Transform m_headerContainer;

    public Text m_header;

    public Transform m_buttonsContainer;

    public Button m_okayButton;

    public Button m_noButton;

    public RectTransform m_buttonsSpacer;

    public Button m_closeArea;

    public Text m_okayButtonText;

    public Text m_noButtonText;

    public Transform m_contentContainer;

    public RectTransform m_mainWindow;

    /// <summary>
    /// Duration in seconds used by both the fade tween and the slide tween.
    /// </summary>
    public float m_showHideTime = .33f;

    public Ease m_easyType = Ease.InOutCirc;

    /// <summary>
    /// Gap kept on each side when an overflowing main window is shrunk to the container, so the
    /// width loses twice this value.
    /// </summary>
    public float m_horizontalPaddings = 15f;

    public float m_verticalPaddings = 10f;

    public ModalMovingDirection m_movingDirection = ModalMovingDirection.None;

    #endregion

    #region Members

    /// <summary>
    /// Invoked once from OnDisable and then set to null, so a callback has to be assigned again for
    /// each showing.
    /// </summary>
    public UnityAction onDisable;

    [HideInInspector]
    private CanvasGroup m_canvasGroup;

    [HideInInspector]
    private RectTransform m_container;

    [HideInInspector]
    private ContentSizeFitter m_containerContentSizeFitter;

    [HideInInspector]
    private LayoutElement m_layoutElementContent;

    #endregion Members

    /// <summary>
    /// Caches the components the other methods use, so SetupDefaults, Show and Close must run after
    /// the object has been enabled. The fitter and layout element come from the main window, not
    /// from this object.
    /// </summary>
    private void OnEnable()
    {
        m_canvasGroup = GetComponent<CanvasGroup>();
        m_container = GetComponent<RectTransform>();

        m_containerContentSizeFitter = m_mainWindow.GetComponent<ContentSizeFitter>();
        m_layoutElementContent = m_mainWindow.GetComponent<LayoutElement>();
    }

    public void SetupDefaults()
    {
        m_okayButton.onClick.RemoveAllListeners();
        m_noButton.onClick.RemoveAllListeners();

        m_buttonsContainer.gameObject.SetActive(true);
        m_headerContainer.gameObject.SetActive(true);
        m_buttonsSpacer.gameObject.SetActive(true);

        m_contentContainer.ClearContainer();

        // Undoes the overflow clamp that ShowHide may have applied last time, letting the window
        // size itself to its content again.
        m_containerContentSizeFitter.enabled = true;
        m_layoutElementContent.enabled = false;


        // Restores the default button order, okay first and no last, reversing any earlier
        // SwapButtons call.
        m_noButton.transform.SetAsLastSibling();
        m_okayButton.transform.SetAsFirstSibling();
    }

    #region Private methods

    public void Show()
    {
        if (string.IsNullOrEmpty(m_header.text))
        {
            HideHeader();
        }


        // With only one button visible, the spacer between the buttons is dropped.
        if (!m_okayButton.gameObject.activeSelf
            || !m_noButton.gameObject.activeSelf)
        {
            HideButtonSpacer();
        }

        UppercaseHeader();
        // Blocks input during the show animation; the fade's completion turns it back on.
        m_canvasGroup.interactable = false;

        StartCoroutine(ShowHide(false));
    }

    private void UppercaseHeader()
    {
        if(string.IsNullOrEmpty(m_header.text))
        {
            return;
        }
        m_header.text = m_header.text.ToUpper();
    }

    private void HideButtonSpacer()
    {
        m_buttonsSpacer.gameObject.SetActive(false);
    }

    public void Close()
    {
        // Cancels any pending Invoke of Close, so a timed close scheduled elsewhere does not start
        // a second hide.
        CancelInvoke("Close");
        m_canvasGroup.interactable = false;

        StartCoroutine(ShowHide(true));
    }

    /// <summary>
    /// The close area here, and in SetButtonClosable the given button, loses all existing listeners
    /// and afterwards only closes the window.
    /// </summary>
    public void SetAreaClosable()
    {
        UnityAction buttonCallback = Close;

        m_closeArea.onClick.RemoveAllListeners();
        m_closeArea.onClick.AddListener(buttonCallback);
    }

    public void SetButtonClosable(Button button)
    {
        UnityAction buttonCallback = Close;

        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(buttonCallback);
    }

    public void HideHeader()
    {
        m_headerContainer.gameObject.SetActive(false);
    }
    #endregion Private methods

    #region Animations

    private System.Collections.IEnumerator ShowHide(bool hide)
    {
        // The starting alpha is the opposite of the target: 0 when showing, 1 when hiding.
        m_canvasGroup.alpha = hide ? 1f : 0f;
        // Waits one frame before reading the rects, so the sizes reflect the layout of the content
        // set up before Show or Close.
        yield return null;

        Rect containerRect = m_container.rect;
        Rect contentRect = m_mainWindow.rect;

        bool widthIsOverflow = contentRect.width > containerRect.width;
        bool heightIsOverflow = contentRect.height > containerRect.height;

        // Example: a container of 800 by 600, content of 900 by 300 and padding 15. Only the width
        // overflows, so the size becomes 770 by 300. The fitter is switched off first so it does
        // not resize the window back.
        if (widthIsOverflow || heightIsOverflow)
        {
            m_containerContentSizeFitter.enabled = false;
            m_layoutElementContent.enabled = true;

            m_mainWindow.sizeDelta = 
                new Vector2(
                    widthIsOverflow ? containerRect.width - 2 * m_horizontalPaddings : contentRect.width,
                    heightIsOverflow ? containerRect.height - 2*m_verticalPaddings : contentRect.height);
        }

        // When a hide fade completes, the object is deactivated, which triggers OnDisable;
        // interactable is restored in both cases.
        m_canvasGroup.DOFade(hide ? 0f : 1f, m_showHideTime).SetEase(m_easyType).OnComplete(() =>
                                                                                                    {
                                                                                                        m_canvasGroup.interactable = true;
                                                                                                        if (hide)
                                                                                                        {
                                                                                                            gameObject.SetActive(false);
                                                                                                        }
                                                                                                    });


        switch (m_movingDirection)
        {
            case ModalMovingDirection.None:
                // Puts the window's centre half a container plus half a window left of centre: a
                // container 800 wide and a window 400 wide give -600. Showing slides from there to
                // 0, and hiding slides from 0 back there.
                float leftCorner = -m_container.rect.width/2f - m_mainWindow.rect.width/2f;
                m_mainWindow.anchoredPosition = new Vector2(hide ? 0f: leftCorner,  
                                                            0f);
                m_mainWindow.DOAnchorPosX(hide ?  leftCorner : 0f, m_showHideTime)
                            .SetEase(m_easyType);
                break;
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Also activates the buttons container and the okay button itself, and replaces earlier
    /// listeners rather than adding to them.
    /// </summary>
    public void SetOkayButtonCallbackAndName(UnityAction callback, string buttonName)
    {
        m_buttonsContainer.gameObject.SetActive(true);

        m_okayButton.onClick.RemoveAllListeners();
        m_okayButton.onClick.AddListener(callback);

        m_okayButtonText.text = buttonName;
        m_okayButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Mirrors the okay setter for the no button.
    /// </summary>
    public void SetNoButtonCallbackAndName(UnityAction callback, string buttonName)
    {
        m_buttonsContainer.gameObject.SetActive(true);

        m_noButton.onClick.RemoveAllListeners();
        m_noButton.onClick.AddListener(callback);

        m_noButtonText.text = buttonName;
        m_noButton.gameObject.SetActive(true);
    }

    public void SwapButtons()
    {
        m_noButton.transform.SetAsFirstSibling();
        m_okayButton.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Runs after a hide completes, and also whenever the object is disabled any other way.
    /// </summary>
    private void OnDisable()
    {
        if (onDisable != null)
        {
            onDisable();
        }
        onDisable = null;
    }

    #endregion
}
}
