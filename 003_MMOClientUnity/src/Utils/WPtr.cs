/*
 * Typed WeakReference: Obj casts Target to T, and Cast rewraps that target as a subtype.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

namespace Utils
{
	public class WPtr<T> : WeakReference
	{
		public T Obj
		{
			get{return (T)Target;}
		}
		
		public WPtr(T obj):base(obj)
		{
			
		}
		
		public WPtr<NT> Cast<NT>()
			where NT:T
		{
			return new WPtr<NT>((NT)Obj);
		}
	}
}
