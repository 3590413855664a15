/*
 * Clamps alpha to 0..1, so 1.4 becomes 1, and assigns a whole new Color that keeps the old red,
 * green and blue.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Extensions
{
    public static class GraphicsExtensions
    {
        public static void SetAlpha(this Graphic gr, float alphaValue)
        {
            alphaValue = Mathf.Clamp01(alphaValue);
            gr.color = new Color(
                gr.color.r,
                gr.color.g,
                gr.color.b,
                alphaValue);
        }
    }
}
