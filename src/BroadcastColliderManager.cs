/*
 * Keeps one registry of BroadcastCollider components that survives scene loads, and releases every
 * registered collider for a given input device in one call.
 */
using UnityEngine;

public class BroadcastColliderManager : MonoBehaviour
{
    private System.Collections.Generic.List<BroadcastCollider> broadcastList;

    // Access
    private static BroadcastColliderManager instance = null;

    public static bool HasInstance
    {
        get
        {
            return instance != null;
        }
    }

    public static BroadcastColliderManager Instance
    {
        get
        {
            // Lazily finds a manager already in the scene or creates one on a new GameObject;
            // broadcastList exists only after Initialize has run on this path.
            if (instance == null)
            {
                instance = FindObjectOfType<BroadcastColliderManager>();

                if (instance == null)
                {
                    GameObject obj = new GameObject("BroadcastColliderManager");
                    instance = obj.AddComponent<BroadcastColliderManager>();
                }

                instance.Initialize();
            }
            return instance;
        }
    }

    void Initialize()
    {
        broadcastList = new System.Collections.Generic.List<BroadcastCollider>();
        // Keeps the manager and its registry alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public void AddBroadcastCollider(BroadcastCollider bCollider)
    {
        // Does not check for duplicates.
        broadcastList.Add(bCollider);
    }

    public void RemoveBroadcastCollider(BroadcastCollider bCollider)
    {
        if (broadcastList.Contains(bCollider))
        {
            broadcastList.Remove(bCollider);
        }
    }

    /// <summary>
    /// Each collider decides for itself through ClearObject, so objects still held by that device
    /// keep their state.
    /// </summary>
    public void ClearBroadcastColliders(InputType inputType)
    {
        foreach (BroadcastCollider broadcast in broadcastList)
        {
            broadcast.ClearObject(inputType);
        }
    }
}
