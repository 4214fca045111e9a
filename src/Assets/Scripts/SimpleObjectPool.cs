using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
 // Objetos dentro da loja são pooled, ou seja, são recyclados. Efeito de scroll. 
public class SimpleObjectPool : MonoBehaviour {
    public GameObject prefab;
 
    Stack<GameObject> inactiveInstances = new Stack<GameObject>();
 
    /// <summary>
    /// Returns an active instance detached to the scene root, so the caller must reparent it. Reuse
    /// is last in, first out.
    /// </summary>
    public GameObject GetObject() {
        GameObject spawnedGameObject;
 
        // If there is an inactive instance of the prefab ready to return, return that
        if (inactiveInstances.Count > 0) {
            // Grab the last inactive instance in the stack
            spawnedGameObject = inactiveInstances.Pop();
        }
 
        // Otherwise, create a new instance
        else {
            // Only instances created here get the PooledObject marker that ReturnObject checks.
            spawnedGameObject = Instantiate(prefab);
 
            // Add a `PooledObject` component to the prefab so we know where
            //  to return it later
            PooledObject pooledObject = spawnedGameObject.AddComponent<PooledObject>();
            pooledObject.pool = this;
        }
 
        // Put the instance in the root of the scene and enable it
        spawnedGameObject.transform.SetParent(null);
        spawnedGameObject.SetActive(true);
 
        return spawnedGameObject;
    }

    //Aqui é chamado na loja, trocar dentro da loja
    public void ReturnObject(GameObject toReturn) {
        PooledObject pooledObject = toReturn.GetComponent<PooledObject>();
 
        // if the object was originally taken from this pool, return it to its pool
        if(pooledObject != null && pooledObject.pool == this) {
            // Reparenting moves the object out of its old parent immediately, which the shop's
            // removal loop depends on.
            toReturn.transform.SetParent(transform);
            toReturn.SetActive(false);
 
            inactiveInstances.Push(toReturn);
        }
 
        // Otherwise, just destroy it
        else {
            Debug.LogWarning(toReturn.name + " was returned to a pool it wasn't spawned from! Destroying.");
            Destroy(toReturn);
        }
    }
 
}
 
public class PooledObject : MonoBehaviour {
 
    public SimpleObjectPool pool;
 
}
