using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belderix
{
    /// <summary>
    /// First-run tutorial: shows one step's panel at a time. A step is completed when the game
    /// reports its type; after the last one the tutorial is saved as completed.
    /// </summary>
    public class GameTutorial : MonoBehaviour
    {
        [SerializeField]
        private List<Step> steps;
        private int stepIndex;

        public enum StepType
        {
            Controls
        }

        [Serializable]
        public class Step
        {
            public StepType type;
            public GameObject panel;
        }

        private void Awake()
        {
            GameController.Instance.gameTutorial = this;
        }

        public void StartTutorial()
        {
            stepIndex = 0;
            steps[stepIndex].panel.SetActive(true);
        }

        /// <summary>
        /// Completes the current step if it is of this type and shows the next one.
        /// </summary>
        public void CompleteStep(StepType type)
        {
            if (steps[stepIndex].type != type)
            {
                return;
            }

            steps[stepIndex].panel.SetActive(false);
            stepIndex++;
            if (stepIndex < steps.Count)
            {
                steps[stepIndex].panel.SetActive(true);
            }
            else
            {
                GameController.Instance.IsTutorialCompleted = true;
            }
        }
    }
}
