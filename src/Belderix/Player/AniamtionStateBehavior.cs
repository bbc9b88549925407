using UnityEngine;
using Belderix.Bomb;
using Belderix.Mission;
using Belderix.Zombie;
using Belderix.Missions;
namespace Belderix.Player
{
	public class AniamtionStateBehavior : StateMachineBehaviour
	{


		[SerializeField]
		string animationType = "Drink";

		/// <summary>
		/// When Start the state machine behavier .
		/// </summary>
		/// <param name="animator">Animator.</param>
		/// <param name="stateInfo">State info.</param>
		/// <param name="layerIndex">Layer index.</param>
		public override void OnStateEnter (UnityEngine.Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			AnimationAction(true);
			
		}

		/// <summary>
		/// When Stop the state machine behavier .
		/// </summary>
		/// <param name="animator">Animator.</param>
		/// <param name="stateInfo">State info.</param>
		/// <param name="layerIndex">Layer index.</param>
		public override void OnStateExit (UnityEngine.Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			AnimationAction (false);
			
		}
		/// <summary>
		/// Animations the action.
		/// </summary>
		/// <param name="has">If set to <c>true</c> has.</param>
		void AnimationAction(bool has){
			switch (animationType) {
			case "Drink":
				Debug.Log("I am here");
				if(GameController.Instance.ivAction)
					GameController.Instance.ivAction.OnPlayerDrinkModel (has);
				break;

			}
		}
         
	}
}
