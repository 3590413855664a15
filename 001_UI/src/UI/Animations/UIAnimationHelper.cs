/*
 * Swaps a container's content behind a fade: it fades out, calls ClearContainer on the container's
 * transform, runs the filling callback, then fades back in. The second overload takes the out and
 * in alphas from boundsAlpha's x and y and delays the fade-in by one smoothed frame time.
 */
using DG.Tweening;
using UI.Extensions;
using UnityEngine;
using UnityEngine.Events;

namespace UI.Animations
{
    public static class UIAnimationHelper
    {
        public static void SmoothChangeContainerContent(CanvasGroup container, float animationTime, Ease easeType, UnityAction fillingAction)
        {
            // Clearing and refilling wait until the fade-out has completed, so the swap is hidden.
            container.DOFade(0, animationTime).SetEase(easeType).OnComplete(() =>
            {
                container.transform.ClearContainer();
                fillingAction();
                container.DOFade(1, animationTime).SetEase(easeType);
            });
        }

        public static void SmoothChangeContainerContent(CanvasGroup container, float animationTime, Ease easeType, Vector2 boundsAlpha, UnityAction fillingAction)
        {
            container.DOFade(boundsAlpha.x, animationTime).SetEase(easeType).OnComplete(() =>
            {
                container.transform.ClearContainer();
                fillingAction();
                container.DOFade(boundsAlpha.y, animationTime).SetEase(easeType).SetDelay(Time.smoothDeltaTime);
            });
        }
    }
}
