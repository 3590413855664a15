/*
 * Raises its onClick UnityEvent when the object receives a mouse press.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
	public class Thimble : MonoBehaviour {
		public UnityEvent onClick;

	    public void OnMouseDown ()
	    {
	        onClick.Invoke();
	    }
	}
}
