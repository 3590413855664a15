using System.Linq;

namespace StaticData.Upgrades
{
    /// <summary>
    /// Adds to a vehicle row what its upgrades give: each upgrade type takes, from the vehicle's
    /// upgrade table (vehicle_upgrades rows whose name_id is the vehicle's upgrade_table, in step
    /// order), the gains of the first `level` steps.
    /// </summary>
    public static class UpgradesInfo
    {
        public static void ApplyAllUpgradesTower(vehicle vehicle, int level)
        {
            foreach (var step in Steps(vehicle, level))
                vehicle.attackspeed.Value += step.attack_speed.Value;
        }

        public static void ApplyAllUpgradesGun(vehicle vehicle, int level)
        {
            foreach (var step in Steps(vehicle, level))
                vehicle.damage.Value += step.damage.Value;
        }

        public static void ApplyAllUpgradesArmor(vehicle vehicle, int level)
        {
            foreach (var step in Steps(vehicle, level))
                vehicle.hardness.Value += step.armor.Value;
        }

        public static void ApplyAllUpgradesEngine(vehicle vehicle, int level)
        {
            foreach (var step in Steps(vehicle, level))
                vehicle.speed.Value += step.velocity.Value;
        }

        private static vehicle_upgrades[] Steps(vehicle vehicle, int level)
        {
            return StaticDb.Instance.vehicle_upgrades.Values
                .Where(upgrade => upgrade.name_id.Value == vehicle.upgrade_table.Value)
                .OrderBy(upgrade => upgrade.step.Value)
                .Take(level)
                .ToArray();
        }
    }
}
