// Stands in for the ad service, which is not rebuilt here: it never has an ad or a rewarded video
// to show, so no reward is ever paid through it.
using UnityEngine;

public enum Location
{
	Preview
}

public class AdsManager : MonoBehaviour
{
	public static AdsManager Instance;

	void Awake()
	{
		Instance = this;
	}

	public void ShowAds(Location location)
	{
		Debug.Log("AdsManager: no ad to show at " + location);
	}

	/// <summary>
	/// Says whether a rewarded video is shown: never, as none is ready.
	/// </summary>
	public bool ShowAdsReward()
	{
		return false;
	}
}
