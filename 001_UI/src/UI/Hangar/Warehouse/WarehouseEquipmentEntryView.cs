/*
 * Fills one warehouse row from an equipment entry: icons, name and the owned count, whose colour
 * and text depend on how it compares with the pack size. When nothing is owned, the buy container
 * shows and the big icon turns gray. OnShowInfo opens the info dialog, and its buy callback
 * re-runs SetData so the row shows the new count.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using TextUtils = Utils.TextUtils;

namespace UI.Hangar.Warehouse
{
    public class WarehouseEquipmentEntryView : UIView<StaticData.equipment_entry>
    {
        public Image m_smallIconBackground;
        public Image m_smallIcon;
        public Image m_bigIcon;
        public Text m_name;
        public Text m_countText;
        public Transform m_buyContainer;
        public Material m_grayScaleMaterial;
        public Color m_normalCountColor;
        public Color m_fewCountColor;
        public Color m_emptyCountColor;
        public WarehouseEquipmentInfo m_windowInfoPrefab;

        public override void SetData(StaticData.equipment_entry data)
        {
            base.SetData(data);

            m_smallIconBackground.color = LevelObjects.Factory.Instance.GetEquipmentBackgroundColor(m_data);
            m_smallIcon.sprite = LevelObjects.Factory.Instance.GetEquipmentSprite(m_data);
            m_bigIcon.sprite = LevelObjects.Factory.Instance.GetEquipmentChestSprite(m_data);
            m_name.text = TextUtils.EquipmentName(m_data).ToUpper();

            var equipCount = Allevik.RcClient.Instance.Rc.EquipmentCount(data.id.Value);
            m_buyContainer.gameObject.SetActive(equipCount == 0);

            m_bigIcon.material = equipCount == 0 ? m_grayScaleMaterial : null;

            // A count at or above pack_size uses the normal colour, 1 up to pack_size - 1 uses the
            // few colour, and 0 or less uses the empty colour.
            if (equipCount >= data.pack_size.Value)
            {
                m_countText.color = m_normalCountColor;
            }
            else if (equipCount > 0)
            {
                m_countText.color = m_fewCountColor;
            }
            else
            {
                m_countText.color = m_emptyCountColor;
            }
            string countText = string.Format("{0} {1}",
                equipCount,
                LocalizedText.GetText("PIECE"));

            // Below the pack size the text gets a LEFT prefix, e.g. pack 10 and count 4 give
            // "LEFT: 4 PIECE" with the localized words, then uppercased.
            if (equipCount < m_data.pack_size.Value)
            {
                countText = string.Format("{0}: {1}",
                    LocalizedText.GetText("LEFT"),
                    countText);
            }
            m_countText.text = countText.ToUpper();
        }

        public void OnShowInfo()
        {
            UIManager.Instance().ShowDialog(m_windowInfoPrefab, (WarehouseEquipmentInfo info, ModalWindow window) =>
            {
                info.SetData(m_data);
                info.Window = window;
                info.BuyCallback = () => SetData(m_data);
                window.SetAreaClosable();
            });
        }
    }
}
