using System.Collections;
using Allevik;
using UnityEngine;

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
            // Hiding the object stops this coroutine, so the badge stays hidden until re-enabled
            // elsewhere.
            if (RcClient.Instance.Rc.DoneTasks.Count >= 4)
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
