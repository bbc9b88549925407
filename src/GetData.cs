using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Populates a list of UI buttons with cross-promotion thumbnails and store links provided by the data reader, and opens the link of a clicked button.
public class GetData : MonoBehaviour {

	public MoreGameData readData;
	public List<Button> LevelThumbnails;//Assign the Level Thumbnail Buttons
	public string[] playStoreLinks;

	// Use this for initialization
	void Start () {
		readData = MoreGameData.Instance;	
		if(readData != null)
		{
			playStoreLinks = new string[readData.PlayStoreLink.Length];

			//Assign the Level Screenshots
            for (int i = 0; i < readData.GameScreenshot.Length; i++)
            {
				if(readData.ScreenShots_Saved[i] != null )
				{
					Debug.Log("get image data");
					LevelThumbnails[i].GetComponent<Image>().overrideSprite = Sprite.Create(readData.ScreenShots_Saved[i], new Rect(0, 0, readData.ScreenShots_Saved[i].width, readData.ScreenShots_Saved[i].height), new Vector2(0, 0), 100); //assign the screenshot to button automatically
					if( readData.PlayStoreLink[i] != null) 
						playStoreLinks[i] = readData.PlayStoreLink[i];
				}					
			}				
		}		
	}

	public void OnBtnClick(int index)
	{
		//Assign the Level Links
		for (int i = 0; i < readData.PlayStoreLink.Length; i++)
		{
			if(LevelThumbnails[i] == LevelThumbnails[index]) // for e.g. if clicked button is 2nd then the 2nd link is opened
			{		
				Application.OpenURL (playStoreLinks[i]);
			}			
		}		
	}



}
