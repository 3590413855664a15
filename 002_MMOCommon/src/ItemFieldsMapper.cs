/*
 * Pairs each current-value item field with its maximum counterpart, such as Hp with HpMax, as byte
 * codes. The lookup table is built lazily and kept in a static field.
 */
using System.Collections.Generic;

namespace MMO.Common
{
    public static class ItemFieldsMapper
    {
        private static Dictionary<byte, byte> m_map;
        private static Dictionary<byte, byte> Map
        {
            get
            {
                if (m_map == null)
                {
                    // The five pairs are built once, on the first access, and the same dictionary
                    // is returned after that.
                    m_map = new Dictionary<byte, byte>
                    {
                        { (byte)ItemFields.Hp            , (byte)ItemFields.HpMax },
                        { (byte)ItemFields.AttackCooldown, (byte)ItemFields.AttackCooldownMax },
                        { (byte)ItemFields.Velocity      , (byte)ItemFields.VelocityMax },
                        { (byte)ItemFields.Damage        , (byte)ItemFields.DamageMax },
                        { (byte)ItemFields.DamageMult    , (byte)ItemFields.DamageMultMax },
                    };
                }
                return m_map;
            }
        }

        public static byte MapItemField(byte field)
        {
            if (Map.ContainsKey(field))
                return Map[field];
            
            // Any field that is not among the five keys gives 0, so callers cannot tell a missing
            // pair from a field whose byte value is 0.
            return 0;
        }
    }
}
