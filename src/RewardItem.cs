/*
 * One reward entry in a list, showing a name and a sprite, with an animation that flies its icon
 * away.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardItem : MonoBehaviour {
    public Text itemName;
    public Image itemImage;
	public MysteryBox.Prize prizeType;
    public void SetDetails(string _name,Sprite _image)
    {
        itemName.text = _name;
        itemImage.sprite = _image;
    }

    public void SaveInInventory()
    {
        // Cash flies toward a point 10 pixels from the top-right screen corner. Other prizes move
        // to (0, -200).
        if(prizeType == MysteryBox.Prize.cash)
        {
            LeanTween.move(itemImage.GetComponent<RectTransform>(), new Vector2(Screen.width - 10, Screen.height - 10), 0.5f).setEaseInOutElastic();
            return;
        }
        LeanTween.move(itemImage.GetComponent<RectTransform>(), new Vector2(0, -200), 0.5f).setEaseInOutElastic();
    }
}
