/*
 * Extends TileBrush so each new view may come from a random variant prefab of the same shape.
 * FlipView maps the tile state to a variant type, GetRandomVariant gathers the default prefab plus
 * all variants of that type and picks one by index, and the chosen prefab goes to the base
 * FlipView.
 */
using System.Collections.Generic;
using UnityEngine;

namespace World
{
    public class TileBrushEx : TileBrush
    {
        public VariantTile[] m_arVariants;

        public int m_iVariantId = -1;
        public static bool s_bNoRandomTile = false;  // Utility to make random tiles embedded

        protected Transform GetRandomVariant(Transform defaultPref, ETileVariantType variant)
        {
            List<Transform> arVariant = new List<Transform>();
            arVariant.Add(defaultPref); // ID 0 is the default pref
            foreach (VariantTile vart in m_arVariants)
            {
                if (vart.type == variant)
                {
                    arVariant.Add(vart.tile);
                }
            }
            // A new index is drawn on every call unless s_bNoRandomTile is set, in which case the
            // first draw is kept for later calls. Integer Range excludes its upper bound, so the
            // default plus 2 variants yields 0, 1 or 2.
            if ((!s_bNoRandomTile) || (m_iVariantId == -1))
            {
                // Create only one default random then embedd all
                m_iVariantId = Random.Range(0, arVariant.Count);
            }
            // A kept index can exceed a shorter list, e.g. id 2 for a type with only the default
            // prefab (count 1); it then falls back to 0.
            if (m_iVariantId >= arVariant.Count)
            {
                Debug.LogWarning("Varian random ID=" + m_iVariantId.ToString() + ", out of bound");
                m_iVariantId = 0;
            }
            return arVariant[m_iVariantId];
        }

        protected override void FlipView(Transform pref, ETileState state)
        {
            // FILL and any state not listed keep NONE, so variants typed NONE are the candidates
            // for them.
            ETileVariantType variant = ETileVariantType.NONE;
            switch (state)
            {
                case ETileState.HOLE:
                    variant = ETileVariantType.HOLE;
                    break;
                case ETileState.STRAIGHT_UP:
                case ETileState.STRAIGHT_LEFT:
                    variant = ETileVariantType.STRAIGHT;
                    break;
                case ETileState.CROSS:
                    variant = ETileVariantType.CROSS;
                    break;
                case ETileState.CROSS_T_UP:
                case ETileState.CROSS_T_DOWN:
                case ETileState.CROSS_T_LEFT:
                case ETileState.CROSS_T_RIGHT:
                    variant = ETileVariantType.CROSS_T;
                    break;
                case ETileState.END_UP:
                case ETileState.END_LEFT:
                case ETileState.END_RIGHT:
                case ETileState.END_DOWN:
                    variant = ETileVariantType.END;
                    break;
                case ETileState.TURN_UP:
                case ETileState.TURN_LEFT:
                case ETileState.TURN_RIGHT:
                case ETileState.TURN_DOWN:
                    variant = ETileVariantType.TURN;
                    break;
                default:
                    break;
            }
            base.FlipView(GetRandomVariant(pref, variant), state);
        }
    }
}
