using UnityEngine;
using UnityEngine.UI;

// Auto-scrolls a slideshow panel forward and back on a delay, easing the scrollbar toward the target position.
public class AutoScrolling : MonoBehaviour
{
    private float targetValue;
    private bool ButtonClicked;
    private float panelGaps;
    private float ScrollSteps;
    public Scrollbar ScrollBar;
    //This is the total number of panel inside content panel
    public int count;
    //This bool decides that you want to Audo Scroll your panel or not.
    public bool IsAutoScroll;
    //This is the number of steps you want your content panel to scroll.
    public float scrollsteps;
    //At every specific time update is called and the content panel is scrolled to a specific values mentioned by you. YOu can change the delay between every scrolling .
    public float slideDelay;
    private int index = 1;
    // Use this for initialization
    void OnEnable()
    {
        panelGaps = count - 1;
        ScrollSteps = (1f / panelGaps) + scrollsteps;
        if (IsAutoScroll)
        {
            Invoke("AutoNext", slideDelay);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (ButtonClicked)
        {
            ScrollBar.GetComponent<Scrollbar>().value = Mathf.Lerp(ScrollBar.GetComponent<Scrollbar>().value, targetValue, 0.1f);
        }
    }

    public void AutoNext()
    {
        if (index < count)
        {
            NextButton();
            Invoke("AutoNext", slideDelay);
            index++;
        }
        else
        {
            CancelInvoke("AutoNext");
            Invoke("AutoBack", slideDelay);
        }
    }
    public void AutoBack()
    {
        if (index > 1)
        {
            PreviousButton();
            Invoke("AutoBack", slideDelay);
            index--;
        }
        else
        {
            CancelInvoke("AutoBack");
            Invoke("AutoNext", slideDelay);
        }
    }

    // for next button
    public void NextButton()
    {
        targetValue = Mathf.Clamp((targetValue + ScrollSteps), 0, 1);
        ButtonClicked = true;
    }
    //for previous button
    public void PreviousButton()
    {
        targetValue = Mathf.Clamp((targetValue - ScrollSteps), 0, 1);
        ButtonClicked = true;
    }

    //drag event by content drag
    public void ContentDrag()
    {
        ButtonClicked = false;
        targetValue = Mathf.Clamp(ScrollBar.GetComponent<Scrollbar>().value, 0, 1);
    }
}
