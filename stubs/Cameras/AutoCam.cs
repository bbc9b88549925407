// Stand-in for Unity Standard Assets' AutoCam camera rig: follows its target's position and turns
// toward its rotation every LateUpdate. Its speeds are public here, as the game writes them.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    /// <summary>
    /// A camera rig that follows a target.
    /// </summary>
    public class AutoCam : MonoBehaviour
    {
        /// <summary>
        /// How fast the rig moves to the target's position.
        /// </summary>
        public float m_MoveSpeed = 3;
        /// <summary>
        /// How fast the rig turns to the target's rotation.
        /// </summary>
        public float m_TurnSpeed = 1;

        [SerializeField] private Transform m_Target;

        public void SetTarget(Transform newTransform)
        {
            m_Target = newTransform;
        }

        private void LateUpdate()
        {
            if (m_Target == null)
            {
                return;
            }
            transform.position = Vector3.Lerp(transform.position, m_Target.position, m_MoveSpeed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, m_Target.rotation, m_TurnSpeed * Time.deltaTime);
        }
    }
}
