/*
 * Keeps the player's coin balance in PlayerPrefs together with a Utilities.Md5Sum hash of it,
 * stored under Utilities.moneyVerifyField. It shows the balance through whichever of GUIController
 * or GarageGUIController shares its object. Start loads and checks the balance; AddMoney changes
 * and saves it, highlights the text and can play a coin sound.
 */
using UnityEngine;

public class PlayerMoney : MonoBehaviour 
{
    public string preface;
	public bool withSound;
    private int money;
	private GUIController guiCtrl;
    private GarageGUIController garageGuiCtrl; 
    private string clickSound = "coin_bay";

	void Awake ()
	{
		guiCtrl = GetComponent<GUIController>();
        garageGuiCtrl = GetComponent<GarageGUIController>();
	}

	void Start ()
	{
		if (withSound)
		{
			// The sound source exists only when withSound is set, which AddMoney checks before
			// playing.
			gameObject.AddComponent<AudioSource>();
			GetComponent<AudioSource>().clip = Resources.Load(clickSound) as AudioClip;
			GetComponent<AudioSource>().playOnAwake = false;
		}
		LoadMoney();
	}

	void LoadMoney ()
	{
		string md5 = null;
		string prefsMd5 = null;
		string key = Utilities.moneyVerifyField;

		if (PlayerPrefs.HasKey("money"))
		{
			money = PlayerPrefs.GetInt("money");
			// The hash is taken over the decimal text, e.g. "250".
			prefsMd5 = Utilities.Md5Sum(money.ToString());
		}

		if (PlayerPrefs.HasKey(key))
			md5 = PlayerPrefs.GetString(key);
		
		// A stored balance whose hash is missing or different is reset to 0 and saved. With no
		// stored balance the check is skipped and money stays 0.
		if (prefsMd5 != null && !prefsMd5.Equals(md5))
		{
			money = 0;
			SaveMoney();
		}
		
		if (guiCtrl)
			guiCtrl.ShowMoney(preface + money);
        else if (garageGuiCtrl)
            garageGuiCtrl.ShowMoney(preface + money);
	}

	public int GetMoney()
	{
		return money;
	}

	public void AddMoney (int _money, bool sound)
	{
		// Negative amounts subtract, as a car purchase does.
		money += _money;
		SaveMoney();

		if (guiCtrl)
			guiCtrl.ShowMoney(preface + money, new Color(1f, 0f, 0f, 0.5f));
        if (garageGuiCtrl)
            garageGuiCtrl.ShowMoney(preface + money, new Color(1f, 0f, 0f, 0.5f));

		if (withSound && sound)
			GetComponent<AudioSource>().Play();
	}

	void SaveMoney()
	{
		PlayerPrefs.SetInt("money", money);
		PlayerPrefs.SetString(Utilities.moneyVerifyField, Utilities.Md5Sum(money.ToString()));
	}
}
