/*
 * Draws each listed brake zone in the editor as a translucent red box the size of its BoxCollider,
 * so every entry needs one.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("BoneCracker Games/Realistic Car Controller/AI/RCC AI Brake Zones Container")]
public class RCC_AIBrakeZonesContainer : MonoBehaviour
{
    public List<Transform> brakeZones = new List<Transform>();

    void OnDrawGizmos()
    {
        for (int i = 0; i < brakeZones.Count; i++)
        {
            // The zone's matrix lets the cube follow its position, rotation and scale when drawn
            // at the origin.
            Gizmos.matrix = brakeZones[i].transform.localToWorldMatrix;
            Gizmos.color = new Color(1f, 0f, 0f, 0.25f);
            Vector3 size = brakeZones[i].GetComponent<BoxCollider>().size;
            Gizmos.DrawCube(Vector3.zero, size);
        }
    }
}
