/*
 * Makes its box collider a trigger and hides any ItemView that enters it from the radar, showing
 * it again on exit; colliders without an ItemView on the same object are ignored.
 */
using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// Ensures that GetComponent in Start finds a collider.
    /// </summary>
    [RequireComponent( typeof( BoxCollider ) )]
    public class EnamyRadarHideZone : MonoBehaviour {

    	// Use this for initialization
    	void Start () {
            BoxCollider col = GetComponent<BoxCollider> ();
            // As a trigger, it raises the enter and exit callbacks instead of blocking objects.
            col.isTrigger = true;
    	}

        private void OnTriggerEnter (Collider col)
        {
           LevelObjects.ItemView view = col.GetComponent<LevelObjects.ItemView>();
            if(view == null)
            {
                return;
            }

            view.HideFromRadar(true);
        }

        private void OnTriggerExit(Collider col)
        {
            LevelObjects.ItemView view = col.GetComponent<LevelObjects.ItemView>();
            if (view == null)
            {
                return;
            }

            view.HideFromRadar(false);
        }
    	
    	// Update is called once per frame
    	void Update () {
    	
    	}
    }
}
