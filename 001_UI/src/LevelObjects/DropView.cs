using UnityEngine;
using MMO.Client.Unity.Operations;

namespace LevelObjects
{
    public class DropView : ItemView
    {
        private void OnTriggerEnter (Collider col) 
        {
            if (col.gameObject.tag == "Player") {
                // The collider may sit on a child object, so the parent's ItemView is checked too.
                ItemView picker = col.GetComponent<ItemView> ();
                if (picker == null) {
                    picker = col.transform.parent.GetComponent<ItemView> ();
                }

                if (picker == null) {
                    return;
                }

                if (picker.Item != null) {
                    // Asks the server to pick up this drop, then removes the view at once without
                    // waiting for the reply.
                    TryPickUp.SendRequest (picker.Item.Game, picker.Item, Item.Id, null);
                    EntryPoint.AppEntry.DestroyGameObject (this.gameObject);
                }

            }

        }
		
        // Update is called once per frame
        private void Update () {
            // Removes the view when the item is destroyed elsewhere.
            if (Item.IsDestroyed) {
                EntryPoint.AppEntry.DestroyGameObject (this.gameObject);
            }
        }
    }
}
