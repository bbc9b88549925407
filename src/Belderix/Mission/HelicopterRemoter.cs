using UnityEngine;

namespace Belderix.Mission
{
    /// <summary>
    /// Escape helicopter. Fly takes the pilot aboard and flies to the fly point; if it gets there
    /// the target has escaped and the mission fails.
    /// </summary>
    public class HelicopterRemoter : MonoBehaviour
    {
        [SerializeField]
        private Transform flyPoint;
        [SerializeField]
        private float flySpeed = 5f;

        [HideInInspector]
        public GameObject pilot;
        private bool isFlying;

        public void Fly()
        {
            pilot.transform.SetParent(transform);
            isFlying = true;
        }

        void Update()
        {
            if (!isFlying)
            {
                return;
            }

            Vector3 offset = flyPoint.position - transform.position;
            float step = flySpeed * Time.deltaTime;
            if (offset.magnitude > step)
            {
                transform.position += offset.normalized * step;
            }
            else
            {
                transform.position = flyPoint.position;
                isFlying = false;
                GameController.Instance.OnMissionFailed();
            }
        }
    }
}
