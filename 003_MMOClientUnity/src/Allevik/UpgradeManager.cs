/*
 * Keeps the client's tank characteristic limits and the upgrade step tables, and can push an
 * active upgrade to finish. Init must run before the lookups, because it builds m_upgrades from
 * StaticDb.Instance.vehicle_upgrades: it groups rows by name_id and sorts each group by step. Init
 * also sets defaults and sends one server-variables request, and that request's callback
 * overwrites each limit the response contains. The lookups take an upgrade table name and a value,
 * which indexes that table's sorted list. Update is meant to be called repeatedly; while
 * ForceFinishUpgrade is set and Rc has an active upgrade, it sends an end-upgrade request at most
 * once every two seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MMO.Client.Unity.Operations;
using StaticData;
using Operations = MMO.Client.Unity.Operations;


namespace MMO.Client.Unity.Allevik
{
    public class UpgradeManager
    {
        /// <summary>
        /// These keys are requested together in Init, and each key present in the response replaces
        /// the matching default.
        /// </summary>
        private const string MAX_TANK_ATTACK_SPEED = "max_tank_attack_speed";
        private const string MAX_TANK_DAMAGE = "max_tank_damage";
        private const string MAX_TANK_HEALTH = "max_tank_health";
        private const string MAX_TANK_VELOCITY = "max_tank_velocity";
        private const string MONEY_PER_10_MINUTES = "money_per_10_minutes";
        private const string BASE_EQUIPMENT_LIMIT = "base_equipment_limit";

        private bool m_inited;
        /// <summary>
        /// Time of the last end-upgrade request, or of Init; Update uses it to throttle.
        /// </summary>
        private DateTime m_previousDateTime;
        private readonly Rc m_rc;

        /// <summary>
        /// Maps each name_id to its upgrade rows, sorted ascending by step. A value passed to the
        /// lookups is an index into one of these lists.
        /// </summary>
        private Dictionary<string, List<vehicle_upgrades>> m_upgrades;
        public UpgradeManager(Rc rc)
        {
            m_rc = rc;
        }

        public int MaxTankAttackSpeed { get; set; }
        public int MaxTankDamage { get; set; }
        public int MaxTankHealth { get; set; }
        public int MaxTankVelocity { get; set; }

        public int MoneyPerTenMinutes { get; set; }

        public bool ForceFinishUpgrade { get; set; }


        public void Init()
        {
            // The defaults remain for any key the server response lacks.
            MaxTankHealth = MaxTankVelocity = 100;
            MaxTankDamage = MaxTankAttackSpeed = 100;
            MoneyPerTenMinutes = 2;

            // Server values are assigned only inside this callback. Each one is unboxed with
            // (int), so a value boxed as another type throws InvalidCastException.
            Cl2Rc_GetServerVariables.SendRequest(m_rc, new[]
                {
                    MAX_TANK_ATTACK_SPEED,
                    MAX_TANK_DAMAGE,
                    MAX_TANK_HEALTH,
                    MAX_TANK_VELOCITY,
                    MONEY_PER_10_MINUTES,
                    BASE_EQUIPMENT_LIMIT
                },
                (handler, ret) =>
                    {
                        var operationHandler = (Cl2Rc_GetServerVariables.Handler) handler;
                        var response = operationHandler.Response.m_variables;

                        if (response.ContainsKey(MAX_TANK_ATTACK_SPEED))
                            MaxTankAttackSpeed = (int) response[MAX_TANK_ATTACK_SPEED];

                        if (response.ContainsKey(MAX_TANK_DAMAGE))
                            MaxTankDamage = (int) response[MAX_TANK_DAMAGE];

                        if (response.ContainsKey(MAX_TANK_HEALTH))
                            MaxTankHealth = (int) response[MAX_TANK_HEALTH];

                        if (response.ContainsKey(MAX_TANK_VELOCITY))
                            MaxTankVelocity = (int) response[MAX_TANK_VELOCITY];

                        if (response.ContainsKey(MONEY_PER_10_MINUTES))
                            MoneyPerTenMinutes = (int) response[MONEY_PER_10_MINUTES];

                        // This limit goes to Rc, not to a property of this class.
                        if (response.ContainsKey(BASE_EQUIPMENT_LIMIT))
                            m_rc.BaseEquipmentLimit = (int) response[BASE_EQUIPMENT_LIMIT];
                    });

            m_upgrades = new Dictionary<string, List<vehicle_upgrades>>();

            foreach (var vehicle_upgrade in StaticDb.Instance.vehicle_upgrades)
            {
                var item = vehicle_upgrade.Value;
                // The first row for a name_id creates its list, so no list in the map is ever
                // empty.
                if (!m_upgrades.ContainsKey(item.name_id.Value))
                    m_upgrades.Add(item.name_id.Value, new List<vehicle_upgrades>());

                m_upgrades[item.name_id.Value].Add(item);
            }

            // The keys are copied first, so the loop reassigns entries while it walks the copy
            // rather than the live key collection.
            var keys = m_upgrades.Keys.ToList();

            foreach (var key in keys)
            {
                // After the sort, index 0 holds the lowest step.
                m_upgrades[key] = m_upgrades[key].OrderBy(x => x.step.Value).ToList();
            }

            m_inited = true;
            m_previousDateTime = DateTime.Now;

            ForceFinishUpgrade = false;
        }

        /// <summary>
        /// Divides by the maximum for the type. For example, eARMOR with value 50 and MaxTankHealth
        /// 100 gives 0.5. Any other type gives 0.
        /// </summary>
        public float CalcPercentageOfCharacteristic(MMO.Common.Operations.EUpgradeType type, int value)
        {
            switch (type)
            {
                case MMO.Common.Operations.EUpgradeType.eARMOR:
                    return value/(float) MaxTankHealth;
                case MMO.Common.Operations.EUpgradeType.eCANNON:
                    return value/(float) MaxTankDamage;
                case MMO.Common.Operations.EUpgradeType.eENGINE:
                    return value/(float) MaxTankVelocity;
                case MMO.Common.Operations.EUpgradeType.eTOWER:
                    return value/(float) MaxTankAttackSpeed;
            }

            return 0f;
        }

        /// <summary>
        /// A negative v becomes |v|-1, so -1 maps to 0 and -3 maps to 2. With 3 steps, both 3 and
        /// -4 count as max. An unknown table gives false.
        /// </summary>
        public bool UpgradeIsMax(string upgradesTable, int value)
        {
            value = value < 0 ? Math.Abs(value) - 1 : value;
            if (!m_upgrades.ContainsKey(upgradesTable)) return false;

            return value >= m_upgrades[upgradesTable].Count;
        }

        /// <summary>
        /// Uses the same negative mapping, then caps the result at the step count. With 3 steps, 5
        /// gives 3 and -2 gives 1. An unknown table returns the mapped value without a cap.
        /// </summary>
        public int ClampUpgradeValue(string upgradesTable, int value)
        {
            var curr = value < 0 ? Math.Abs(value) - 1 : value;
            if (!m_upgrades.ContainsKey(upgradesTable)) return curr;
            var steps = m_upgrades[upgradesTable];

            return curr >= steps.Count ? steps.Count : curr;
        }

        /// <summary>
        /// Unlike the two methods above, this uses plain |v| without subtracting 1, so -2 reads
        /// index 2. An index past the end returns the last step, which always exists, and an
        /// unknown table returns null.
        /// </summary>
        public vehicle_upgrades GetUpgrade(string upgradesTable, int value)
        {
            value = Math.Abs(value);
            if (!m_upgrades.ContainsKey(upgradesTable)) return null;
            var steps = m_upgrades[upgradesTable];

            return value >= steps.Count ? steps.Last() : steps[value];
        }

        /// <summary>
        /// Scales the cooldown by AttackSpeed per thousand. For example, a cooldown of 2 with
        /// AttackSpeed 500 gives 1.
        /// </summary>
        public float CalculateWeaponCooldown(weapon weapon, MMO.Client.Unity.Item owner)
        {
            return weapon.cooldown.Value*(owner.AttackSpeed/1000f);
        }

        public void Update()
        {
            // All four guards must pass before a request goes out.
            if (!m_inited) return;

            if (!ForceFinishUpgrade) return;

            if (m_rc.ActiveUpgrade == null) return;

            if ((DateTime.Now - m_previousDateTime).TotalSeconds < 2) return;

            // The request passes false and a null callback, so this method handles no reply.
            Cl2Rc_TryEndUpgrade.SendRequest(m_rc, m_rc.ActiveUpgrade.UpgradeType,
                m_rc.ActiveUpgrade.ItemId, false, null);

            // The clock resets only after a send, so the two-second gap is measured from the last
            // request.
            m_previousDateTime = DateTime.Now;
        }
    }
}
