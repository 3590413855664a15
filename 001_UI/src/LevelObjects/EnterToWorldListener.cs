/*
 * Reports world loading as complete on Start, then destroys its own game object.
 */
using UnityEngine;

namespace LevelObjects
{
    public class EnterToWorldListener : MonoBehaviour 
    {
    	void Start () 
        {
            Core.Game.Instance.OnLoadingWorldComplite();
            EntryPoint.AppEntry.DestroyGameObject(this.gameObject);
    	}	
    }
}
