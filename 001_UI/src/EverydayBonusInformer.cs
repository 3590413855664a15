using System;
using System.Collections;
using Allevik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Badge shown while the daily gift can be claimed, checked once a second.
/// </summary>
public class EverydayBonusInformer : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(tickCheckBonuses());
    }

    IEnumerator tickCheckBonuses()
    {
        while (true)
        {
            // The badge's graphics are hidden, not this object: deactivating it would stop this
            // coroutine, and the badge could not show itself again.
            bool show = DateTime.UtcNow >= RcClient.Instance.Rc.AvaliablePickupGiftTime;
            foreach (var graphic in GetComponentsInChildren<Graphic>(true))
                graphic.enabled = show;

            yield return new WaitForSeconds(1);
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
