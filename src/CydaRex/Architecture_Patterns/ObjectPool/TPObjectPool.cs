using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// This Pool is meant to reuse pooled objects instead of instantiating new ones.
/// It searches for an object inside the pool first
/// and as fallback instantiates the specified prefab.
/// </summary>
public class TPObjectPool : TPSingleton<TPObjectPool>
{
    /// <summary>
    /// Prefabs is An Array contain all Objects we need to Pool
    /// </summary>
    public GameObject[] ObjectPrefabs;
    /// <summary>
    /// this is the Main List Hold the all Pooled Objects
    /// </summary>
    public List<GameObject>[] PooledObjects;
    /// <summary>
    /// this is the Auxilary List Hold the objects that should be pooled later
    /// </summary>
    private List<GameObject> _objectsToBePooledLater;
    /// <summary>
    /// How many Objects should be Initialized by Defualt for each Object Type if it's not Specified
    /// </summary>
    public int DefaultBufferAmount = 3;
    /// <summary>
    /// How many Objects should be Initialized for each Object type but used when Need
    /// </summary>
    public int[] AmountToBuffer;
    /// <summary>
    /// the Placeholder object that Contain Pooled objects not include Instantiate objects
    /// </summary>
    protected static GameObject _containerObject = null;
    /// <summary>
    /// Creates the per-type pool array and the shared container before any Start runs. This lets
    /// PoolObject calls made in Start find both ready.
    /// </summary>
    protected override void Awake()
    {
        _objectsToBePooledLater = new List<GameObject>();

        // The container is static, so every pool instance shares one "ObjectPool" parent and only
        // the first Awake creates it.
        if (_containerObject == null)
        {
            _containerObject = new GameObject("ObjectPool");
        }

        // Slots stay null until Start fills them. Slots for null prefabs stay null for good, which
        // is safe only because every lookup skips null prefabs first.
        PooledObjects = new List<GameObject>[ObjectPrefabs.Length];
    }

    protected void Start()
    {
        int typeIndex = 0;
        // typeIndex must advance on every path, including skipped null prefabs, so that it stays
        // aligned with ObjectPrefabs and PooledObjects.
        foreach (GameObject prefab in ObjectPrefabs)
        {
            if (prefab == null) { ++typeIndex; continue; }
            PooledObjects[typeIndex] = new List<GameObject>();

            int bufferAmount;
            // AmountToBuffer may be shorter than ObjectPrefabs. With 4 prefabs and 2 amounts,
            // types 2 and 3 each get DefaultBufferAmount (3). Zero or negative buffers nothing.
            if (typeIndex < AmountToBuffer.Length)
            {
                bufferAmount = AmountToBuffer[typeIndex];
            }
            else
            {
                bufferAmount = DefaultBufferAmount;
            }

            for (int i = 0; i < bufferAmount; ++i)
            {
                GameObject newGO = GameObject.Instantiate(prefab, TPHelpers.__VECTOR3_ERROR, Quaternion.identity) as GameObject;

                // Instantiate appends "(Clone)" to the name. Resetting it to the prefab name is
                // what lets PoolObject match the instance back to its type.
                newGO.name = prefab.name;
                this.PoolObject(newGO);
            }

            ++typeIndex;
        }
    }
    /// <summary>
    /// Get Object Just Search for Object by Name, if it's found, return the first one from pooled objects
    /// if not Found, Instantiate new one.
    /// </summary>
    /// <param name="objectType">Type As found by "Get Object Name"</param>
    /// 
    /// <param name="onlyPooled">if ture the instantiation will Ignored</param>
    /// <returns></returns>
    public GameObject GetObjectForType(string objectType, bool onlyPooled = false)
    {
        for (int i = 0; i < ObjectPrefabs.Length; ++i)
        {
            GameObject prefab = ObjectPrefabs[i];

            if (prefab == null)
            {
                continue;
            }

            if (prefab.name == objectType)
            {
                GameObject obj = null;

                // Takes from the front while PoolObject appends at the back, so pooled objects are
                // reused oldest first.
                if (PooledObjects[i].Count > 0)
                {
                    obj = PooledObjects[i][0];
                    PooledObjects[i].RemoveAt(0);
                    obj.transform.position = TPHelpers.__VECTOR3_ERROR;
                }
                else if (!onlyPooled)
                {
                    obj = GameObject.Instantiate(ObjectPrefabs[i], TPHelpers.__VECTOR3_ERROR, Quaternion.identity) as GameObject;
                    obj.name = ObjectPrefabs[i].name;
                }

                // Every handed-out object, fresh or reused, is unparented, activated and
                // re-initialised through TPEntity.Init.
                if (obj != null)
                {
                    obj.transform.parent = null;
                    obj.SetActive(true);

                    TPEntity tpe;
                    if ((tpe = obj.GetComponentInChildren<TPEntity>()) != null)
                    {
                        tpe.Init();
                    }
                }
                // Only the first prefab with a matching name is used. An unknown name falls
                // through to return null.
                return obj;
            }
        }

        return null;
    }
    /// <summary>
    /// Pool Object by its name
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool PoolObject(GameObject obj)
    {
        // Matching is by name only. A renamed object matches no prefab, returns false and is left
        // active and unparented.
        for (int i = 0; i < ObjectPrefabs.Length; ++i)
        {
            if (ObjectPrefabs[i] == null)
            {
                continue;
            }

            if (ObjectPrefabs[i].name == obj.name)
            {
                TPEntity tpe;
                if ((tpe = obj.GetComponentInChildren<TPEntity>()) != null)
                {
                    tpe._transform.position = TPHelpers.__VECTOR3_ERROR;
                }

                // Deactivated before reparenting, so the object is already off when it moves under
                // the container.
                obj.SetActive(false);
                obj.transform.parent = _containerObject.transform;

                PooledObjects[i].Add(obj);

                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Queues an object to be pooled later by PoolNow()
    /// </summary>
    /// <param name="obj"></param>
    public void PoolObjectLater(GameObject obj)
    {
        // No check for duplicates; queuing the same object twice pools it twice.
        _objectsToBePooledLater.Add(obj);
    }
    /// <summary>
    /// To Pool all Objects that should be pooled but not as there time came
    /// you should call this when all object done thire update
    /// for example in lateupdate
    /// </summary>
    public void PoolNow()
    {
        // PoolObject's result is ignored. Unmatched objects are still removed from the queue and
        // simply dropped.
        while (_objectsToBePooledLater.Count > 0)
        {
            PoolObject(_objectsToBePooledLater[0]);
            _objectsToBePooledLater.RemoveAt(0);
        }
    }

    
}
