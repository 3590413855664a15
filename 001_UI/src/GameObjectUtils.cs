/*
 * Treats a destroyed component as null, as well as a real null reference.
 */
using UnityEngine;

public static class GameObjectUtils
{
	public static bool IsNULL(this MonoBehaviour monoBehaviour)
	{
	    return  (monoBehaviour == null) || object.Equals(monoBehaviour, null);
	}
}
