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
            // equipmentId is the id of a vehicle, the fight press's row; the colour of an equipment
            // is taken only where one has the same id.
            m_icon.sprite = LevelObjects.Factory.Instance.GetVehicleSprite(StaticDb.Instance.vehicle[equipmentId]);
            StaticData.equipment_entry entry;
            if (StaticDb.Instance.equipment_entry.TryGetValue(equipmentId, out entry))
            {
                m_background.color = LevelObjects.Factory.Instance.GetEquipmentBackgroundColor(entry);
            }
            m_background.enabled = false;
            m_name.text = TextUtils.VehicleName(equipmentId,StaticDb.Instance.vehicle[equipmentId].name.Value);
            // Rounded to the nearest percent, e.g. 2 of 3 gives 67.
            int percent = Mathf.RoundToInt((float) count * 100 / maxCount);
            m_currentCount.text = percent + " %";
            m_maxCount.text = string.Empty;
        }
    }
}
