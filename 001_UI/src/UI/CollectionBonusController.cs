/*
 * Shows a bonus marker while the player's vehicle slots form a collection, and opens a
 * CollectionDoneInfo dialog for that collection. When the object is enabled the marker is updated
 * without a dialog. After that, each slot change rechecks the slots and opens the dialog if a
 * collection is present, and clicking the marker opens it as well. Both paths ask
 * CollectionsManager again rather than keeping an earlier result.
 */
using MMO.DbProxy.StaticData.Collections;
using Allevik;
using UI.Hangar.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class CollectionBonusController : MonoBehaviour
    {
        public Transform m_collectionBonus;

        public CollectionDoneInfo m_collectionInfoPrefab;

        /// <summary>
        /// Set on enable so that the first CheckForBonus only shows or hides the marker and does
        /// not pop the dialog.
        /// </summary>
        private bool m_bonusFirstReaction = true;

        private void OnEnable()
        {
            m_bonusFirstReaction = true;
            CheckForBonus();

            RcClient.Instance.Rc.OnSlotChanged += CheckForBonus;

            Button bonusButton = m_collectionBonus.GetComponent<Button>();
            // Clearing first keeps repeated enables from stacking ShowBonusInfo listeners on the
            // marker button.
            bonusButton.onClick.RemoveAllListeners();
            bonusButton.onClick.AddListener(ShowBonusInfo);
        }

        private void OnDisable()
        {
            RcClient.Instance.Rc.OnSlotChanged -= CheckForBonus;
        }

        private void CheckForBonus()
        {
            StaticData.vehicle_collections collection;
            bool hasCollection = CollectionsManager.TryToGetCollection(RcClient.Instance.Rc.VehicleSlots, out collection);

            m_collectionBonus.gameObject.SetActive(hasCollection);

            if (m_bonusFirstReaction)
            {
                m_bonusFirstReaction = false;
                return;
            }

            if (hasCollection)
            {
                ShowBonusInfo();
            }
        }

        private void ShowBonusInfo()
        {
            StaticData.vehicle_collections collection;
            bool hasCollection = CollectionsManager.TryToGetCollection(RcClient.Instance.Rc.VehicleSlots, out collection);

            if (hasCollection)
            {
                UIManager.Instance().ShowDialog(m_collectionInfoPrefab,
                    delegate (CollectionDoneInfo view, ModalWindow window)
                    {
                        view.SetView(collection, window);
                    });
            }
        }
    }
}
