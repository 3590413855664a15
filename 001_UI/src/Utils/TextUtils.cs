using UI;

namespace Utils
{
    /// <summary>
    /// Interface texts built from the static data: a localized name by its key, or the row's own
    /// name where the text table has none.
    /// </summary>
    public static class TextUtils
    {
        /// <summary>
        /// Groups the digits in threes, e.g. 1250000 gives "1 250 000".
        /// </summary>
        public static string MoneyFormat(int value)
        {
            return value.ToString("#,0", new System.Globalization.NumberFormatInfo { NumberGroupSeparator = " " });
        }

        public static string GetEntryText(string prefix, int id, string fallback)
        {
            var text = LocalizedText.GetText(prefix + id);
            return string.IsNullOrEmpty(text) ? fallback : text;
        }

        public static string VehicleName(int vehicleId, string name)
        {
            return GetEntryText("VEHICLE.NAME_", vehicleId, name);
        }

        public static string EquipmentName(StaticData.equipment_entry equipment)
        {
            return GetEntryText("EQUIPMENT.NAME_", equipment.id.Value, equipment.type.Value);
        }

        public static string EquipmentDescription(StaticData.equipment_entry equipment)
        {
            return GetEntryText("EQUIPMENT.DESCRIPTION_", equipment.id.Value, string.Empty);
        }

        public static string TaskName(StaticData.tasks task)
        {
            return GetEntryText("TASK.NAME_", task.id.Value, string.Empty);
        }
    }
}
