// Stand-in for Photon PUN classic v1 PhotonNetwork, run as PUN's offline mode: this client is the
// master client, and networked instantiation copies a prefab locally.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Network entry point. Offline this client is the master and Instantiate creates a local copy.
/// </summary>
public static class PhotonNetwork
{
    /// <summary>
    /// Prefabs by name for Instantiate. Offline PUN loads them from Resources; here the host fills this.
    /// </summary>
    public static readonly Dictionary<string, GameObject> PrefabPool = new Dictionary<string, GameObject>();

    /// <summary>
    /// True when this client is the master client; offline it always is.
    /// </summary>
    public static bool isMasterClient
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Creates a copy of the prefab with this name at the given pose, or logs an error and returns
    /// null when no prefab has that name.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        GameObject prefab;
        if (!PrefabPool.TryGetValue(prefabName, out prefab))
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". It is not in PhotonNetwork.PrefabPool.");
            return null;
        }
        return Object.Instantiate(prefab, position, rotation);
    }
}
