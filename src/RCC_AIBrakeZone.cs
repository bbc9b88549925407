/*
 * Holds one tunable targetSpeed, defaulting to 50, on a zone object.
 */
using UnityEngine;

[AddComponentMenu("BoneCracker Games/Realistic Car Controller/AI/RCC AI Brake Zone")]
public class RCC_AIBrakeZone : MonoBehaviour
{
    public float targetSpeed = 50f;
}
