/*
 * Keeps one list of clones per prefab name. Spawn prunes destroyed clones and reuses the first
 * inactive one after moving it, or loads a new one. SetHideAll deactivates every live clone, which
 * makes them all available again.
 */
using System.Collections.Generic;
using UnityEngine;

// Clones come from the Resources placeholder "Pool/<prefab name>"; a hidden clone is handed out again.
public class ResourcePool : MonoBehaviour
{
    public static ResourcePool Instance;
    readonly Dictionary<string, List<Transform>> pools = new Dictionary<string, List<Transform>>();

    void Awake()
    {
        Instance = this;
    }

    public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        List<Transform> list;
        if (!pools.TryGetValue(prefab.name, out list))
        {
            pools[prefab.name] = list = new List<Transform>();
        }
        list.RemoveAll(q => q == null);
        Transform t = list.Find(q => !q.gameObject.activeSelf);
        if (t == null)
        {
            t = Instantiate(Resources.Load<GameObject>("Pool/" + prefab.name), pos, rot).transform;
            // The clone is renamed to the bare prefab name, dropping Unity's "(Clone)" suffix.
            t.name = prefab.name;
            list.Add(t);
        }
        else
        {
            // Position and rotation are set before activation, so the object's OnEnable already
            // sees its new place.
            t.position = pos;
            t.rotation = rot;
            t.gameObject.SetActive(true);
        }
        return t;
    }

    public void SetHideAll()
    {
        foreach (List<Transform> list in pools.Values)
        {
            foreach (Transform t in list)
            {
                if (t != null) t.gameObject.SetActive(false);
            }
        }
    }
}
