/*
 * A countdown bomb. SetDetail arms it and starts BombCounter, whose WaitUntil polls IsEnd every
 * frame; IsEnd updates the timer display and beep sounds and reports the end at timeout or on
 * defuse. An undefused bomb then reports a blast and damages nearby Health components, while
 * DefuseBomb silences it and reports a player defuse. Bombs flagged as enemy bombs arm themselves
 * with the serialized time whenever enabled and report the plant as non-player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Belderix.Enum;
using UnityEngine.UI;

namespace Belderix.Bomb
{
    public class PlantedBombBehaviour : MonoBehaviour
    {
        public bool isPlanted;
        [SerializeField] public bool isDefuse;

        [SerializeField] float bombExplosionTime = 15;
        [SerializeField] bool canvasTime = true;
        [SerializeField] GameObject blastEffect;
        [SerializeField] GameObject blastIndicator;
        [SerializeField] Text showDigit;
        [SerializeField] TextMesh reminderText;
        [SerializeField] AudioSource audioSource;
        [SerializeField] AudioClip beepSound, fastBeepSound;
        [SerializeField] LayerMask hitMask;
        [SerializeField] float hitRadius;
        [SerializeField] bool IsEnemyBomb; // when Enemy throw bomb nearby 
        private float currentTime, subtractionTime, reminderTime;
        /// <summary>
        /// intervalTime is the gap between beeps in seconds, and tempTime is the earliest time the
        /// next beep may play.
        /// </summary>
        private float intervalTime = 3f, tempTime;

        void OnEnable()
        {
            if (IsEnemyBomb)
            {
                SetDetail("2354912584", bombExplosionTime, Vector3.zero);
                // Because IsEnemyBomb is true here, the plant is reported with isPlayer false.
                BombPlantingController.Instance.OnBombAction(State.Planted, !IsEnemyBomb);                
            }
        }

        /// <summary>
        /// canvasTime true shows the countdown on the gameplay UI and false on the bomb's own text.
        /// A zero showPoint leaves the bomb where it is. Restarting the coroutine starts the
        /// countdown again from the current time.
        /// </summary>
        public void SetDetail(string bombDigits,float blastTime, Vector3 showPoint, bool _canvasTime = true)
        {
            canvasTime = _canvasTime;
            reminderText.gameObject.SetActive(!_canvasTime);

            if (showDigit)
            {
                showDigit.text = bombDigits;
            }
            if (showPoint != Vector3.zero)
            {
                transform.position = showPoint;
            }
            bombExplosionTime = blastTime;
            blastIndicator.SetActive(true);
            subtractionTime = Time.time;
            isPlanted = true;
            audioSource.mute = false;
            StopCoroutine("BombCounter");
            StartCoroutine("BombCounter");
        }

        /// <summary>
        /// Once IsEnd is true, a bomb that was not defused reports a blast and explodes; in both
        /// cases the UI timer is reset to 0.
        /// </summary>
        IEnumerator BombCounter()
        {
            yield return new WaitUntil(() => IsEnd);            
            print("Here as well");
            if (!isDefuse)
            {
                // An enemy bomb reports with isPlayer false, and the controller fails the mission
                // for that case.
                BombPlantingController.Instance.OnBombAction(State.Blast, !IsEnemyBomb);
                BlastBomb();
            }
            GameController.Instance.gameplayUI.ShowTimerText(0);
            StopCoroutine("BombCounter");
        }

        bool IsEnd
        {
            get
            {
                currentTime = Time.time - subtractionTime;
                reminderTime = bombExplosionTime - currentTime;
                if (canvasTime)
                {
                    GameController.Instance.gameplayUI.ShowTimerText(reminderTime);
                }
                else
                {
                    reminderText.text = reminderTime.ToString("00") + " sec";
                }
                // Under 6 seconds left it plays the fast beep, otherwise the normal beep, at most
                // once every intervalTime seconds either way.
                if (reminderTime < 6)
                {
                    if (Time.time > tempTime)
                    {
                        tempTime = Time.time + intervalTime;
                        if (audioSource)
                        {
                            audioSource.PlayOneShot(fastBeepSound);
                        }
                    }
                }
                else
                if (Time.time > tempTime)
                {
                    tempTime = Time.time + intervalTime;
                    if (audioSource)
                    {
                        audioSource.PlayOneShot(beepSound);
                    }
                }
                // For example, with explosion time 15 armed at 40 s, this returns true from 55 s
                // onward, or as soon as isDefuse is set.
                return currentTime >= bombExplosionTime || isDefuse;
            }
        }

        void BlastBomb()
        {
            isPlanted = false;
            Instantiate(blastEffect, transform.position, Quaternion.identity);
            Collider[] colliders = Physics.OverlapSphere(transform.position, hitRadius, hitMask);
            if (colliders.Length > 0)
            {
                for (int i = 0; i < colliders.Length; i++)
                {
                    Health health = colliders[i].GetComponent<Health>();
                    if (health)
                    {
                        // Damage falls with distance: with hitRadius 5, a target 2 away takes 125
                        // and one 5 away takes 50.
                        float hitPoint = (hitRadius * 50) / Vector3.Distance(transform.position, health.transform.position);
                        health.TakeDamage(new Hitmark.Damage() { value = hitPoint, enemyTransfom = transform, weapon = InventoryType.Bomb });
                    }
                }
            }
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Acts only while the bomb is planted. Setting isDefuse makes the next IsEnd poll end the
        /// countdown without a blast, and the player defuse report completes the mission.
        /// </summary>
        public void DefuseBomb()
        {
            if (isPlanted)
            {
                isDefuse = true;
                audioSource.mute = true;
                audioSource.Pause();
                isPlanted = false;
                blastIndicator.SetActive(false);
                BombPlantingController.Instance.OnBombAction(State.Defuse, true);
            }
        }

        /// <summary>
        /// Arms the bomb with the given time at its current position, with the countdown shown on
        /// the gameplay UI.
        /// </summary>
        public void PlantingMission(float explosionTime)
        {
            SetDetail("235491258", explosionTime, Vector3.zero);            
        }
    }
}
