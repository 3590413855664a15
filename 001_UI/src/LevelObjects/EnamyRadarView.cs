/*
 * Blinks its mesh renderer endlessly: the starting state is kept for half a second, then the
 * renderer is hidden for five seconds and shown again for half a second.
 */
using UnityEngine;
using System.Collections;

namespace LevelObjects
{
    public class EnamyRadarView : MonoBehaviour {

    	// Use this for initialization
    	void Start () 
        {
            StartCoroutine(AnimateView());
    	}
    	
        private IEnumerator AnimateView()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.5f);
                this.GetComponent<MeshRenderer>().enabled = false;

                yield return new WaitForSeconds(5f);
                this.GetComponent<MeshRenderer>().enabled = true;
            }
        }
    }
}
