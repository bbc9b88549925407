using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//Attach this script as a parent to the progerss bar.
// Drives a loading progress bar UI, transitioning from a play button to a progress bar while an async scene load runs.
public class LoadingBar : MonoBehaviour
{
    //Private Variables
    private float value;
    
    //Public Variables

    public Image loadingSlider;

    //Assign this to your button which you are using to continue to the next level.
    public GameObject ContinueBtn;

    //Assign This to your panel which you are using as a progress bar
    public GameObject ProgressBarPanel;

    // Assign name of next level.
    public string SceneName;

    //Call this function from the Play button to trigger the progress bar.
    public void ContinueBtnPressed()
    {
        ContinueBtn.SetActive(false);
        ProgressBarPanel.SetActive(true);
        StartCoroutine(loadAsync(SceneName));
    }

  
      //Loading Scene With Progress Bar.
     IEnumerator loadAsync(string levelName)
    {
        yield return new WaitForSeconds(0.1f);
        AsyncOperation operation = SceneManager.LoadSceneAsync(levelName);
        while (!operation.isDone)
        {
            loadingSlider.fillAmount = operation.progress;
            yield return operation.isDone;
        }
    }
}
