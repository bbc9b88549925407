/*
 * Marks a point in the world for the player. Each time it is enabled it drops onto the ground
 * below it, and every physics step it turns to face the player and shows the distance. When
 * IsDeActive is set and the player comes within deActiveDistance, it reports the point as reached
 * to the mission handler and disables itself.
 */
using System;
using UnityEngine;

namespace Belderix
{
    public class Indicator : MonoBehaviour
    {
        [SerializeField]
        private TextMesh distanceText;

        private Transform player;

        private Transform myTransfrom;

        [Range(1, 10), SerializeField]
        private float deActiveDistance = 1;

        private float distance;

        [SerializeField]
        private bool IsDeActive;


        private Ray ray;
        private RaycastHit hit;
        [SerializeField]
        private LayerMask hitLayer = 0;
        // Use this for initialization
        void Start()
        {
            myTransfrom = transform;
            player = GameController.Instance.inputControl.transform;
        }

        private void OnEnable()
        {
            ray = new Ray(transform.position, -transform.up);
            // Casts straight down for up to 100 units against hitLayer. If nothing is hit, the
            // height is left unchanged.
            if (Physics.Raycast(ray, out hit, 100, hitLayer))
            {
                transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
            }
        }

        // Update is called once per frame
        void FixedUpdate()
        {
            if (player != null)
            {
                distance = Vector3.Distance(myTransfrom.position, player.position);
                Quaternion rotation = Quaternion.LookRotation((player.transform.position - myTransfrom.position).normalized);
                transform.rotation = rotation;
                // Format "00" rounds to whole metres with at least two digits, so 7.4 shows as "07
                // m".
                distanceText.text = distance.ToString("00") + " m";
                if (IsDeActive && distance < deActiveDistance)
                {
                    GameController.Instance.missionHandler.ReachedOnPoint();
                    gameObject.SetActive(false);
                }
            }
        }
    }

}
