// Stand-in for Photon PUN classic v1 PhotonView, run as PUN's offline mode: this client owns every
// view, and an RPC runs at once on this GameObject.
using System.Reflection;
using UnityEngine;

/// <summary>
/// Network identity of a GameObject. Offline it is always mine and RPCs are called locally.
/// </summary>
public class PhotonView : Photon.MonoBehaviour
{
    /// <summary>
    /// True when this client controls the object; offline it always does.
    /// </summary>
    public bool isMine
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Calls every method marked [PunRPC] that has exactly this name and takes these arguments, on
    /// every MonoBehaviour of this GameObject. Logs an error when there is none, as PUN does.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        bool found = false;
        foreach (UnityEngine.MonoBehaviour behaviour in GetComponents<UnityEngine.MonoBehaviour>())
        {
            foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true) && ArgumentsMatch(method.GetParameters(), parameters))
                {
                    method.Invoke(behaviour, parameters);
                    found = true;
                }
            }
        }

        if (!found)
        {
            Debug.LogError("PhotonView on " + name + " has no method \"" + methodName + "\" marked with the [PunRPC] property that takes " + parameters.Length + " argument(s)");
        }
    }

    private static bool ArgumentsMatch(ParameterInfo[] parameterInfos, object[] parameters)
    {
        if (parameterInfos.Length != parameters.Length)
        {
            return false;
        }
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i] == null ? parameterInfos[i].ParameterType.IsValueType : !parameterInfos[i].ParameterType.IsInstanceOfType(parameters[i]))
            {
                return false;
            }
        }
        return true;
    }
}
