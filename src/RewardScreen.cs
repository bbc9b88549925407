/*
 * Lists earned rewards. AddItem collects prefabs, and ShowRewardItems instantiates them one at a
 * time under ItemsList. Each one grows to 1.2 scale and settles back. Close empties the list and
 * removes what was spawned, so the next showing starts clean.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class RewardDetails
{
    public string name;
    public Sprite image;
}

public class RewardScreen : MonoBehaviour
{
    public List<RewardItem> rewardItems;
    public RectTransform ItemsList;
    internal List<RewardDetails> rewardDetails;

    public void ShowRewardItems()
    {
        StartCoroutine(Showing());
    }

    /// <summary>
    /// After a 1-second delay, each item waits 0.3s before the next spawns; with three items the
    /// last one appears at about 1.6s.
    /// </summary>
    IEnumerator Showing()
    {
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < rewardItems.Count; i++)
        {
            RewardItem item = Instantiate(rewardItems[i], ItemsList);
            LeanTween.scale(item.GetComponent<RectTransform>(), Vector3.one * 1.2f, 0.3f).setEase(LeanTweenType.easeInCubic);
            yield return new WaitForSeconds(0.3f);
            LeanTween.scale(item.GetComponent<RectTransform>(), Vector3.one, 0.3f).setEase(LeanTweenType.easeInCubic);
        }
    }

    internal void AddItem(RewardItem rewardItem)
    {
        rewardItems.Add(rewardItem);
    }
    public void Close()
    {
        rewardItems.Clear();
        // Every object under ItemsList that has an Image is destroyed, including the spawned
        // entries.
        Image[] images = ItemsList.GetComponentsInChildren<Image>();
        for (int i = 0; i < images.Length; i++)
        {
            Destroy(images[i].gameObject);
        }
        gameObject.SetActive(false);

    }
}
