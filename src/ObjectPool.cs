using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive clones of each prefab under itself. Deactivating a clone returns it to the pool.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public class PoolContainer
    {
        public GameObject prefab;
        public List<GameObject> objects = new List<GameObject>();
    }

    public static ObjectPool Instance { get; private set; }

    public List<PoolContainer> PoolContainers = new List<PoolContainer>();

    private void Awake()
    {
        // Kept across scene loads; a later copy destroys itself, as AudioManager does.
        if (Instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Adds count inactive clones to the prefab's container, which is made on first use.
    /// </summary>
    public void AddPool(GameObject prefab, int count)
    {
        List<GameObject> objects = Container(prefab).objects;
        for (int i = 0; i < count; i++)
        {
            GameObject obj = Instantiate(prefab, transform);
            obj.SetActive(false);
            objects.Add(obj);
        }
    }

    /// <summary>
    /// Hands back an inactive clone of the prefab, making one more when all are in use. The caller
    /// sets it up and activates it.
    /// </summary>
    public GameObject GetInstance(GameObject prefab)
    {
        List<GameObject> objects = Container(prefab).objects;
        GameObject obj = objects.Find(o => !o.activeSelf);
        if (obj == null)
        {
            AddPool(prefab, 1);
            obj = objects[objects.Count - 1];
        }
        return obj;
    }

    PoolContainer Container(GameObject prefab)
    {
        PoolContainer container = PoolContainers.Find(c => c.prefab == prefab);
        if (container == null)
        {
            container = new PoolContainer { prefab = prefab };
            PoolContainers.Add(container);
        }
        return container;
    }
}
