/*
 * While enabled, pulses the attached Image's alpha between 0.3 and 1, starting with a fade down.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelBtnAnimationController : MonoBehaviour
{
	void OnEnable () {
        StartCoroutine(decreaseOpacity());
	}

    IEnumerator increasEOpacity()
    {
        Color col = GetComponent<Image>().color;
        // MoveTowards lands exactly on its target, so the equality check ends the loop. At 1.5 per
        // second, a swing of 0.7 takes about half a second.
        while (col.a != 1)
        {
            col.a = Mathf.MoveTowards(col.a, 1, 1.5f * Time.deltaTime );
            GetComponent<Image>().color = col;
            yield return null;
        }

        // Each coroutine starts the other before it finishes, so the pulse runs until OnDisable
        // stops all coroutines.
        StartCoroutine(decreaseOpacity());
    }

    IEnumerator decreaseOpacity()
    {
        Color col = GetComponent<Image>().color;
        while (col.a != 0.3f)
        {
            col.a = Mathf.MoveTowards(col.a, 0.3f , 1.5f * Time.deltaTime);
            GetComponent<Image>().color = col;
            yield return null;
        }

        StartCoroutine(increasEOpacity());
    }

    void OnDisable() {
        StopAllCoroutines();
    }

}
