/*
 * Shows a button that starts hidden and opens the equipment purchase-info dialog once the item
 * data holds buy info. It subscribes to the item refresh event in Awake and unsubscribes in
 * OnDestroy, so the handler stays attached while the object is hidden.
 */
using MMO.Client.Unity.Allevik;
using MMO.Common;
using UI;
using UI.Hangar.Equipment;
using UnityEngine;
using UnityEngine.UI;

public class EquipBuyInfoButton : MonoBehaviour {
    public EquipmentBuyInfoContent buyInfoContentDialog;

    private Button m_button;
    
    private void Awake() {
        Rc.Instance.OnItemsRefreshed += RefreshButton;
    }

    private void Start() {
        if (gameObject.activeSelf) {
            gameObject.SetActive(false);
        }
        m_button = GetComponent<Button>();

        m_button.onClick.AddListener(OnClick);
    }

    private void OnClick() {
        Debug.Log("CLICK!");

        UIManager.Instance().ShowDialog<EquipmentBuyInfoContent>(buyInfoContentDialog, (view, window) =>
        {
            view.Show(window);
                window.SetAreaClosable();
        });
           
    }
    
    private void OnDestroy() {
        Rc.Instance.OnItemsRefreshed -= RefreshButton;
    }

    private void RefreshButton() {
        // This only ever activates the button, so a later empty or null list leaves it visible.
        if (Rc.Instance.EquipmentBuyInfo != null && Rc.Instance.EquipmentBuyInfo.Count > 0) {
            gameObject.SetActive(true);
        }
    }

}
