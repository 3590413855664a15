using System.Collections;
using Allevik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Badge shown while fewer than 4 daily tasks are done.
/// </summary>
public class EverydayTasksInformer : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(tickCheckDoneTasks());
    }

    IEnumerator tickCheckDoneTasks()
    {
        while (true)
        {
            // The badge's graphics are hidden, not this object: deactivating it would stop this
            // coroutine, and the badge could not show itself again.
            bool show = RcClient.Instance.Rc.DoneTasks.Count < 4;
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
