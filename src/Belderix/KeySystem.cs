/*
 * Lets the player open a door object with a key. ShowButton subscribes OnButtonClick to
 * GamePlayUI.onClick and shows the key icon only when the inventory has a LockKey or no key
 * Details exists; otherwise it shows a find message. Clicking starts AnimationDelay, which waits
 * animationDelay seconds and then runs OpenRotation or CloseRotation depending on isOpen. Both
 * rotations advance one frame per run by restarting themselves, sharing tempTime, which
 * AnimationDelay resets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// Manages a key-based unlock mechanism — showing the button and animating the door's open and close rotation.
namespace Belderix
{
    public partial class KeySystem : MonoBehaviour
    {
        public delegate void System(bool isUnlcok);
        public static event System Unlock;

        [SerializeField] private bool isKey;
        [SerializeField] private GameObject openRotationObj;

        private float tempTime;
        private bool isOpen;
        private Sprite iconSprite;
        private Inventory.Details keyDetail;
        [SerializeField, Range(0f, 5f)] private float animationDelay = 0f;
        [SerializeField, Range(0f, 5f)] private float animationKickDelay = 0f;

        [SerializeField, Range(0f, 5f)] private float openSpeed = 3f;

        void Start()
        {
            startAngle = openRotationObj.transform.localEulerAngles;
            keyDetail = Generic.Instance.ivDetail.getCurrentDetail(Enum.InventoryType.LockKey);
            if (keyDetail != null)
                iconSprite = keyDetail.ivSprite;
        }

        // Shows or hides the in-world interactable key button depending on whether the player has a matching key in inventory.
        public void ShowButton(bool isActive)
        {
            print("i am here ");
            // ShowButton never shows the button for a door that is already open.
            if (isOpen && isActive)
                return;

            // Without a LockKey Details the door counts as keyed; otherwise at least one key must
            // be in the inventory.
            isKey = keyDetail != null ? (keyDetail.amount > 0 ? true : false) : true;

            if (isKey)
            {
                if (isActive)
                    GamePlayUI.onClick += OnButtonClick;
                else
                    GamePlayUI.onClick -= OnButtonClick;

                GameController.Instance.gameplayUI.ShowButton(iconSprite, isActive);
            }
            else
            {
                if(isActive)
                    GameController.Instance.gameplayUI.ShowMessage("Find", "Find Door lock in 5m Range ", true);
            }
        }

        private void OnButtonClick()
        {
            Open();
            // Unsubscribing right after the click stops one press from triggering the door again.
            GamePlayUI.onClick -= OnButtonClick;
            GameController.Instance.gameplayUI.ShowButton(iconSprite, false);
        }

        private void Open()
        {
            // Stopping by name before starting restarts the delay, so repeated calls do not run
            // two delays at once.
            StopCoroutine("AnimationDelay");
            StartCoroutine("AnimationDelay");
        }

        IEnumerator AnimationDelay()
        {
            tempTime = 0;
            print("animtion");
            yield return new WaitForSeconds(animationDelay);

            if (isOpen)
            {
                StopCoroutine("CloseRotation");
                StartCoroutine("CloseRotation");
            }
            else
            {
                StopCoroutine("OpenRotation");
                StartCoroutine("OpenRotation");
            }

            StopCoroutine(AnimationDelay());
        }

        /// <summary>
        /// Interpolates from startAngle to openAngle by tempTime * openSpeed; with openSpeed 3 the
        /// door reaches openAngle after about a third of a second. isOpen flips only once that
        /// product reaches 1, after the final frame has been applied.
        /// </summary>
        IEnumerator OpenRotation()
        {
            tempTime += Time.deltaTime;
            openRotationObj.transform.localRotation = Quaternion.Slerp(Quaternion.Euler(startAngle), Quaternion.Euler(openAngle), tempTime * openSpeed);

            yield return null;

            if (tempTime * openSpeed >= 1f)
            {
                isOpen = true;
                StopCoroutine(OpenRotation());
            }
            else
            {
                StopCoroutine("OpenRotation");
                StartCoroutine("OpenRotation");
            }
        }

        /// <summary>
        /// Mirrors OpenRotation in the other direction and clears isOpen once the product reaches
        /// 1.
        /// </summary>
        IEnumerator CloseRotation()
        {
            tempTime += Time.deltaTime;
            openRotationObj.transform.localRotation = Quaternion.Slerp(Quaternion.Euler(openAngle), Quaternion.Euler(startAngle), tempTime * openSpeed);

            yield return null;

            if (tempTime * openSpeed >= 1f)
            {
                isOpen = false;
                StopCoroutine(CloseRotation());
            }
            else
            {
                StopCoroutine("CloseRotation");
                StartCoroutine("CloseRotation");
            }
        }
    }

}
