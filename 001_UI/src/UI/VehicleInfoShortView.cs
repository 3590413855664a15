/*
 * Fills a compact vehicle card from a static vehicle record: the name, a level caption and the
 * vehicle and class sprites from the shared Factory.
 */
using UnityEngine;
using UnityEngine.UI;
using Allevik;
using LevelObjects;

namespace UI 
{
    public class VehicleInfoShortView : UIView<StaticData.vehicle>
    {
        public Text m_name;
        public Text m_level;
        public Image m_vehicle;
        public Image m_class;

        public override void SetData (StaticData.vehicle data)
        {
            base.SetData (data);
            SafeSetData(m_name, (nameText) => {
                nameText.text = data.name.Value;
            });

            SafeSetData(m_level, (levelText) => {
                string levelName = LocalizedText.GetText("LABLE.VEHICLE_LIST.LEVEL");
                // For example, level 4 gives "4 " followed by the localized level label in lower
                // case.
                levelText.text = data.level.Value.ToString() + " " + levelName.ToLower();
            });
    
            // The sprites are set directly rather than through SafeSetData, so both images must be
            // assigned.
            m_vehicle.sprite = Factory.Instance.GetVehicleSprite(data);
            m_class.sprite = Factory.Instance.GetVehicleClassSprite(data);
        }
    }
}
