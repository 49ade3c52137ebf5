/*
 * Shows a preview ad if the ads manager exists, then loads levelName after waitForAds seconds.
 * WaitAds(true) cancels that load and WaitAds(false) loads at once.
 */
using UnityEngine;

public class PreviewSceneController : MonoBehaviour {

	public string levelName;
	public float waitForAds = 5f;

	// Use this for initialization
	void Start () 
	{
		if (AdsManager.Instance)
			AdsManager.Instance.ShowAds(Location.Preview);
		Invoke("LoadGame", waitForAds);
	}

	void LoadGame()
	{
		Application.LoadLevel(levelName);
	}

	public void WaitAds(bool wait)
	{
		if (wait)
			CancelInvoke("LoadGame");
		else
			LoadGame();
	}
}
