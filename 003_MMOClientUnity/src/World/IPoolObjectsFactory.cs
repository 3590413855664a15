/*
 * Spawns an effect prefab at a given position and rotation, with a time value, and returns the
 * pooled object.
 */
using UnityEngine;
using Utils;


namespace MMO.Client.Unity.World
{
    public interface IPoolObjectsFactory
    {
        ObjectInPool SpawnEffect(Transform prefab, Vector3 vPos, Quaternion qRol, float fNotUseTime);
    }    
}
