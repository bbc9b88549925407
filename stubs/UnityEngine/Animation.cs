// Stand-in for Unity's animation system: Animator, AnimatorStateInfo, StateMachineBehaviour and the IK
// and target-matching types. No clip is played: the Animator keeps its parameters, current state name and
// IK position goals so they can be read back; IK rotation, look-at and target matching have no effect.
// Unity itself is not on these machines.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal
    {
        LeftHand = 2,
        RightHand = 3
    }

    public enum AvatarTarget
    {
        RightFoot = 3
    }

    public struct MatchTargetWeightMask
    {
        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
        {
            this.positionXYZWeight = positionXYZWeight;
            this.rotationWeight = rotationWeight;
        }

        public Vector3 positionXYZWeight { get; set; }
        public float rotationWeight { get; set; }
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName)
        {
            this.stateName = stateName;
        }

        public bool IsName(string name) => stateName == name;
    }

    public sealed class Animator : Behaviour
    {
        // Readonly, so Instantiate gives a copy its own parameters instead of sharing these.
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private string stateName;
        private readonly Dictionary<AvatarIKGoal, Vector3> ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        private readonly Dictionary<AvatarIKGoal, float> ikPositionWeights = new Dictionary<AvatarIKGoal, float>();

        public float speed { get; set; } = 1f;

        #region Parameters

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int value) ? value : 0;

        /// <summary>Sets the trigger; with no state machine to consume it, it stays set (GetBool reads it).</summary>
        public void SetTrigger(string name) => bools[name] = true;

        #endregion

        #region States

        /// <summary>Enters the named state at once (there is no state machine to blend).</summary>
        public void Play(string stateName) => this.stateName = stateName;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(stateName);

        public bool IsInTransition(int layerIndex) => false;

        #endregion

        #region IK and target matching (nothing is animated: position goals are only kept)

        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime)
        {
        }

        public void SetLookAtWeight(float weight)
        {
        }

        public void SetLookAtPosition(Vector3 lookAtPosition)
        {
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => ikPositions[goal] = goalPosition;

        public Vector3 GetIKPosition(AvatarIKGoal goal) => ikPositions.TryGetValue(goal, out Vector3 position) ? position : Vector3.zero;

        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation)
        {
        }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => ikPositionWeights[goal] = value;

        public float GetIKPositionWeight(AvatarIKGoal goal) => ikPositionWeights.TryGetValue(goal, out float weight) ? weight : 0f;

        public void SetIKRotationWeight(AvatarIKGoal goal, float value)
        {
        }

        #endregion
    }

    /// <summary>A script attached to an Animator state; the animation system calls these when the state is entered and left.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
