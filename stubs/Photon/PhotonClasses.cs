// Stand-in for Photon PUN classic v1 (PhotonClasses and Enums), run as PUN's offline mode: the
// Photon.MonoBehaviour base, the [PunRPC] attribute, RPC targets and the serialization stream.
using System;
using System.Collections.Generic;

namespace Photon
{
    /// <summary>
    /// Base class of networked scripts.
    /// </summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}

/// <summary>
/// Marks a method that PhotonView.RPC may call by its name.
/// </summary>
public class PunRPC : Attribute
{
}

/// <summary>
/// Who receives an RPC. Offline every RPC runs locally.
/// </summary>
public enum PhotonTargets
{
    AllBuffered
}

/// <summary>
/// Information about a received message. Offline it carries nothing.
/// </summary>
public struct PhotonMessageInfo
{
}

/// <summary>
/// The data of one OnPhotonSerializeView call: values are read back in the order they were sent.
/// </summary>
public class PhotonStream
{
    private readonly bool write;
    private readonly Queue<object> data = new Queue<object>();

    public PhotonStream(bool write)
    {
        this.write = write;
    }

    /// <summary>
    /// A stream holding values received from the network, to be read in order.
    /// </summary>
    public PhotonStream(bool write, object[] incomingData) : this(write)
    {
        foreach (object value in incomingData)
        {
            data.Enqueue(value);
        }
    }

    public bool isWriting
    {
        get
        {
            return write;
        }
    }

    public bool isReading
    {
        get
        {
            return !write;
        }
    }

    /// <summary>
    /// Adds a value to the end of the stream.
    /// </summary>
    public void SendNext(object obj)
    {
        data.Enqueue(obj);
    }

    /// <summary>
    /// Takes the oldest value from the stream.
    /// </summary>
    public object ReceiveNext()
    {
        return data.Dequeue();
    }

    /// <summary>
    /// The values in the stream, oldest first: what is sent to the other clients.
    /// </summary>
    public object[] ToArray()
    {
        return data.ToArray();
    }
}
