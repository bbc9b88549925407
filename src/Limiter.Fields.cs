using UnityEngine;

public partial class Limiter
{
    /// <summary>
    /// Cross product of the body's forward and the camera direction; its sign gives the turn side.
    /// </summary>
    private Vector3 cross;
}
