/*
 * Shows one screen arrow pointing toward a world position and hides it three seconds later:
 * ShowIndicator stores the target, TargetAngle turns it into a bearing in this object's local
 * space, and the first matching angle band's image replaces the one kept in tempIndicator.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Belderix{
	public partial class ScreenIndicator : MonoBehaviour {
		public static ScreenIndicator Instance;
		GameObject tempIndicator;
		[System.Serializable]
		public class Indicator{
			public string name;
			[Range(-180,180)]
			public float maxAngle;
			[Range(-180,180)]
			public float minAngle;
			public GameObject screenImage;
		}
		[SerializeField]
		List<Indicator> indicators=new List<Indicator>(){
			new Indicator(){ name="Left", maxAngle=-20, minAngle = -140},
			new Indicator(){ name="Right", maxAngle=140, minAngle = 20},
			new Indicator(){ name="Back", maxAngle=-140, minAngle = -180},
			new Indicator(){ name="Back",  maxAngle=180, minAngle = 140},
		};

		void Start(){
			Instance = this;
		}

		public void ShowIndicator(Vector3 targetPos){
			indicatorPos = targetPos;
			var angle = TargetAngle;
			print ("Angle :" + angle);
			foreach (var indicator in indicators) {
				// Both bounds are exclusive, so a bearing between -20 and 20 (target ahead), or
				// one exactly on a bound, shows nothing; 90 falls in Right because 20 < 90 < 140.
				if (angle < indicator.maxAngle && angle > indicator.minAngle) {
					if (tempIndicator != null) {
						tempIndicator.SetActive (false);
					}
					tempIndicator = indicator.screenImage;
					tempIndicator.SetActive (true);
					print ("Angle :"+angle+" / Max :"+indicator.maxAngle+" / Min :"+indicator.minAngle);
					// Cancelling first restarts the three-second hide timer on every new match.
					CancelInvoke ("DeactiveIndicator");
					Invoke ("DeactiveIndicator", 3);
					return;
				}
			}
		}

		void DeactiveIndicator(){
			if (tempIndicator != null) {
				tempIndicator.SetActive (false);
			}
		}

		float TargetAngle{
			get{
				Vector3 relativePoint = transform.InverseTransformPoint (indicatorPos);
				// Atan2(x, z) gives 0 straight ahead and positive to the right, in -180..180; a
				// point at local (1, 0, 0) gives 90.
				var angle = Mathf.Atan2 (relativePoint.x, relativePoint.z) * Mathf.Rad2Deg;
				return angle;
			}
		}
	}
}
