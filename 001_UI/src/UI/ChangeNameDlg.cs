/*
 * Runs the rename dialog. It validates the typed name locally, blocks a paid rename when money is
 * short, sends the rename request through Cl2Rc_TryChangeName and reacts to the error code in the
 * reply. Setup must be called with the owning ModalWindow first, because Cancel is wired to that
 * window and a successful reply closes it. A current user name that does not start with '?' marks
 * the account as already renamed, which shows the price and enforces it. While a request is
 * pending, the buttons are hidden, the input is locked and a progress indicator is shown.
 */
using MMO.Client.Unity;
using MMO.Common;
using MMO.Client.Unity.Operations;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ChangeNameDlg : MonoBehaviour
    {
        public Text m_errorInvalidName;
        public Text m_errorMinSym;
        public InputField m_input;
        public Button m_buttonOk;
        public Button m_buttonCancel;
        public Transform m_priceContainer;

        /// <summary>
        /// Hidden from the inspector, so the price stays at this initializer value unless other
        /// code assigns it.
        /// </summary>
        [HideInInspector]
        public int m_changeNamePrice = 45;

        /// <summary>
        /// Only ever set to true, never back to false, so once a rename counts as paid it stays
        /// that way while this object lives.
        /// </summary>
        private bool m_bIsSecondChange;
        string m_name;
        ModalWindow m_window;

        private void OnEnable()
        {
            // Reads index 0 directly, so the user name must be non-empty when the dialog is
            // enabled.
            if (Allevik.RcClient.Instance.Rc.UserName[0] != '?')
                m_bIsSecondChange = true;

            m_priceContainer.gameObject.SetActive(m_bIsSecondChange);

            m_errorInvalidName.gameObject.SetActive(false);
            m_input.gameObject.SetActive(true);
            m_buttonOk.gameObject.SetActive(true);
            m_buttonCancel.gameObject.SetActive(true);
            m_input.interactable = true;
        }

        public void Setup(ModalWindow window)
        {
            m_buttonCancel.onClick.RemoveAllListeners();
            m_buttonCancel.onClick.AddListener(window.Close);
            m_window = window;
        }

        public void OnPressOk()
        {
            // Only a paid change checks money. With a price of 45 and 30 money, the lack-of-cubes
            // dialog opens and no request is sent.
            if (m_bIsSecondChange)
                if (Allevik.RcClient.Instance.Rc.Money < m_changeNamePrice)
                {
                    UIManager.Instance().ShowDialogOfLackCubes(m_changeNamePrice);
                    return;
                }

            if (IsValidName(m_input.text))
            {
                // Hiding both buttons and locking the input stops a second request from being sent
                // while the first is pending.
                m_buttonOk.gameObject.SetActive(false);
                m_buttonCancel.gameObject.SetActive(false);
                m_input.interactable = false;

                m_errorMinSym.gameObject.SetActive(false);
                UIManager.Instance().ShowProcess();
                // The sent name is kept so that a successful reply stores exactly the value that
                // went to the server.
                m_name = m_input.text;
                Cl2Rc_TryChangeName.SendRequest(Allevik.RcClient.Instance.Rc, m_input.text, OnTryChangeNameResult);
            }
            else
            {
                // Any local validation failure shows the minimum-symbols message and hides the
                // invalid-name one, whatever the actual reason was.
                m_errorInvalidName.gameObject.SetActive(false);
                m_errorMinSym.gameObject.SetActive(true);
            }
        }

        private void OnTryChangeNameResult(IOperationHandler handler, EOpRet opRet)
        {
            // OnEnable is reused to restore the input and buttons and to re-evaluate the paid flag
            // from the current user name.
            OnEnable();
            UIManager.Instance().HideProcess();

            Cl2Rc_TryChangeName.Handler hdl = handler as Cl2Rc_TryChangeName.Handler;
            // Code 0 stores the new name locally and closes the window. Code 2 shows the
            // invalid-name message and code 1 hides it. Any other code only leaves the restored
            // form.
            switch (hdl.Response.m_iErrorCode)
            {
                case 0:
                    {
                        Allevik.RcClient.Instance.Rc.UserName = m_name;
                        m_window.Close();
                    }
                    break;

                case 1:
                    {
                        m_errorInvalidName.gameObject.SetActive(false);
                    }
                    break;

                case 2:
                    {

                        m_errorInvalidName.gameObject.SetActive(true);
                    }
                    break;

            }
        }
        /// <summary>
        /// Accepts 1 to 12 characters, none of which may be a quote, backquote, slash, backslash,
        /// comma, dot, pipe or NUL. For example, "Bob_1" passes and "a.b" fails.
        /// </summary>
        private bool IsValidName(string strName)
        {
            if (strName == string.Empty)
            {
                return false;
            }

            if(strName.Length > 12)
                return false;

            foreach (char c in strName)
                switch (c)
                {
                    case '\'':
                        return false;
                    case '\0':
                        return false;
                    case '\\':
                        return false;
                    case '/':
                        return false;
                    case '\"':
                        return false;
                    case '`':
                        return false;
                    case ',':
                        return false;
                    case '.':
                        return false;
                    case '|':
                        return false;
                }

            return true;
        }
    }

}
