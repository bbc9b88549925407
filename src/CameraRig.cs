using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Third-person camera rig on GameController.mainCamera. The rig follows its target; turning with
/// the look axes yaws the rig and tilts its pivot (the child holding the camera), and the pivot
/// sits over the chosen shoulder.
/// </summary>
public class CameraRig : MonoBehaviour
{
    public enum Shoulder
    {
        Right,
        Left
    }

    [SerializeField]
    private Transform target;
    [SerializeField]
    private Transform pivot;
    [SerializeField]
    private float shoulderOffset = 0.5f;
    [SerializeField]
    private float sensitivity = 1f;
    [SerializeField]
    private float minTilt = -45f, maxTilt = 75f;
    private float lookAngle;
    private float tiltAngle;
    private Shoulder _shoulder;

    /// <summary>
    /// The shoulder the camera looks over: moves the pivot to that side of the rig.
    /// </summary>
    public Shoulder shoulder
    {
        get { return _shoulder; }
        set
        {
            _shoulder = value;
            Vector3 position = pivot.localPosition;
            position.x = value == Shoulder.Right ? shoulderOffset : -shoulderOffset;
            pivot.localPosition = position;
        }
    }

    void Start()
    {
        lookAngle = transform.eulerAngles.y;
        SetSensitiviy(Generic.Instance.gameData.SensitivityValue);
    }

    /// <summary>
    /// Sets how far the camera turns per unit of the look axes.
    /// </summary>
    /// <param name="value">Look sensitivity.</param>
    public void SetSensitiviy(float value)
    {
        sensitivity = value;
    }

    void LateUpdate()
    {
        transform.position = target.position;
        lookAngle += CrossPlatformInputManager.GetAxis("Mouse X") * sensitivity;
        tiltAngle = Mathf.Clamp(tiltAngle - CrossPlatformInputManager.GetAxis("Mouse Y") * sensitivity, minTilt, maxTilt);
        transform.rotation = Quaternion.Euler(0f, lookAngle, 0f);
        pivot.localRotation = Quaternion.Euler(tiltAngle, 0f, 0f);
    }
}
