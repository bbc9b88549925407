using UnityEngine;
using Belderix.Bomb;
using Belderix.Mission;
using Belderix.Zombie;
using Belderix.Missions;
namespace Belderix.Inventory
{
    /// <summary>
    /// Collision detector.
    /// It will detect all the chnages for all state based like bomb plant,key pick etc
    /// Like when it changes the inside the bomb area it will show the UI element in the end user screen that he can 
    /// plant the bomb.Same as key,hostage states are running.
    /// </summary> 
	public class CollisionDetector: MonoBehaviour
	{

        PickUpItem pickUpScript;
        KeySystem keySytem;
        BombPlantingPoint bombPoint;
        PlantedBombBehaviour enemyBomb;
        HostageRescue rescueControl;
        BasicAIShadow shadowAI;
        Rcc_DummyVehicle rcc_Dummy;


        /// <summary>
        /// Raises the trigger enter event when it trigger status change from exit to enter
        /// </summary>
        /// <param name="col">Col.</param>
        void OnTriggerEnter(Collider col)
        {
            if (col.gameObject != null)
            {
                CollisionAction(col.gameObject, true);
            }
        }

        /// <summary>
        /// Raises the trigger exit event when it changes the tirgger status from enter to exit
        /// </summary>
        /// <param name="col">Col.</param>
        void OnTriggerExit(Collider col)
        {
            if (col.gameObject != null)
            {
                CollisionAction(col.gameObject, false);
            }

        }
        /// <summary>
        /// Show the tirgger effect,based on diffrenct action gameobject like bomb,key,shadow
        /// </summary>
        /// <param name="actionObject">Action object.</param>
        /// <param name="action">If set to <c>true</c> action.</param>
        void CollisionAction(GameObject actionObject, bool action)
        {
            print("trigger" + actionObject.layer);
            switch (actionObject.layer)
            {
                default:
                    print("Default");
                    break;
                case ((int)IgnoredLayer.KeyTrigger):
                    pickUpScript = action ? actionObject.GetComponent<PickUpItem>() : pickUpScript;
                    if (pickUpScript)
                    {
                        pickUpScript.PickUpItemUI(action);
                        break;
                    }
                    rcc_Dummy = action ? actionObject.GetComponent<Rcc_DummyVehicle>() : rcc_Dummy;
                    if (rcc_Dummy)
                        {
                            rcc_Dummy.OnAction(action);
                          break;
                         }
                    bombPoint = action ? actionObject.GetComponent<BombPlantingPoint>() : bombPoint;
                    if (bombPoint)
                    {
                        BombPlantingController.Instance.ShowBomb(bombPoint, action);
                        break;
                    }
                    enemyBomb = action ? actionObject.GetComponent<PlantedBombBehaviour>() : enemyBomb;
                    if (enemyBomb&&!enemyBomb.isDefuse)
                    {
                        BombPlantingController.Instance.ShowDefueBomb(enemyBomb, action);
                        break;
                    }
                    keySytem = action ? actionObject.GetComponent<KeySystem>() : keySytem;
                    if (keySytem)
                    {
                        keySytem.ShowButton(action);
                        break;
                    }
                    
                        break;
                case ((int)IgnoredLayer.ActivityTrigger):
                  TriggerAction action_t= action ? actionObject.GetComponent<TriggerAction>() : null;
                       if(action_t)
                           StartCoroutine(action_t.Apply(0.5f));
                        break;
                case ((int)IgnoredLayer.ShadowTrigger):
                    rescueControl = action ? actionObject.GetComponent<HostageRescue>() : rescueControl;
                    if (rescueControl)
                    {
                        rescueControl.Rescue();
                        break;
                    }
                    shadowAI = action ? actionObject.GetComponent<BasicAIShadow>() : null;
                    if (shadowAI)
                    {
                        shadowAI.ShowAI();
                        break;
                    }
                    break;
                case ((int)IgnoredLayer.PlayerTrigger):
                    MissionRescueVehicle vehicle_t = action ? actionObject.GetComponentInParent<MissionRescueVehicle>() : null;
                       if(vehicle_t)
                           vehicle_t.MissionComplete();
                    break;
            }
        }
	}


   

}
