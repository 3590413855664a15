using System;
using System.Collections;
using Allevik;
using UnityEngine;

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
            // Deactivating this object here also stops the coroutine, so the badge cannot show
            // itself again until something re-enables it.
            if (DateTime.UtcNow < RcClient.Instance.Rc.AvaliablePickupGiftTime)
            {
                if (gameObject.activeSelf)
                    gameObject.SetActive(false);
            }
            else
            {
                if (!gameObject.activeSelf)
                    gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(1);
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
