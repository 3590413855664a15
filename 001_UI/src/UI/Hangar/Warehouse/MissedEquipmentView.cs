using UnityEngine;
using UnityEngine.UI;
using Utils;
using TextUtils = Utils.TextUtils;

namespace UI.Hangar.Warehouse
{
    public class MissedEquipmentView : MonoBehaviour
    {
        public Text m_name;
        public Text m_currentCount;
        public Text m_maxCount;
        public Image m_icon;
        public Image m_background;

        public void SetData(int equipmentId, int count, int maxCount)
        {
            // Logs id and counts each time an entry is set.
            Debug.Log(string.Concat(equipmentId, " : (", count, " / ", maxCount, ")"));
            // equipmentId is used as a key into both the vehicle and equipment_entry tables, so it
            // must exist in both or indexing throws.
            m_icon.sprite = LevelObjects.Factory.Instance.GetVehicleSprite(StaticDb.Instance.vehicle[equipmentId]);
            m_background.color = LevelObjects.Factory.Instance.GetEquipmentBackgroundColor(StaticDb.Instance.equipment_entry[equipmentId]);
            m_background.enabled = false;
            m_name.text = TextUtils.VehicleName(equipmentId,StaticDb.Instance.vehicle[equipmentId].name.Value);
            // Rounded to the nearest percent, e.g. 2 of 3 gives 67.
            int percent = Mathf.RoundToInt((float) count * 100 / maxCount);
            m_currentCount.text = percent + " %";
            m_maxCount.text = string.Empty;
        }
    }
}
