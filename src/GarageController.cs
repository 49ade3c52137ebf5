/*
 * Runs the car-selection screen. The player cycles through the cars array, one shown at a time,
 * buys locked cars with PlayerMoney and picks one whose index is saved as "SelectedCarIndex" for
 * GameController to load. Unlock state comes from each car's CarLocked component plus a
 * "Car{index}Open" preference, and GarageGUIController shows the matching buttons, price and
 * dialogs. curCarIndex is the car on display and selCarIndex the one chosen.
 */
using UnityEngine;

public class GarageController : MonoBehaviour {

	public GameObject[] cars;
	private int curCarIndex;
	private int selCarIndex;

	private GarageGUIController guiController;
	private PlayerMoney money;
	public int freeCoinsReward = 1000;

	private string menuSceneName = "menu";

	void Start () 
	{
		guiController = GetComponent<GarageGUIController>();
		money = GetComponent<PlayerMoney>();
		if (PlayerPrefs.HasKey("SelectedCarIndex"))
			selCarIndex = PlayerPrefs.GetInt("SelectedCarIndex");
		// A saved index past the end of the array, e.g. 5 with 4 cars, falls back to 0 and is
		// saved back.
		if (selCarIndex >= cars.Length)
		{
			selCarIndex = 0;
			PlayerPrefs.SetInt("SelectedCarIndex", selCarIndex);
		}
		curCarIndex = selCarIndex;
		ShowCar(curCarIndex);
    }
    
	void Update () 
	{
        if (Input.GetKeyUp(KeyCode.Escape))
            Application.LoadLevel(menuSceneName);
	}

	public void OnBtnExit()
	{
        Application.LoadLevel(menuSceneName);
	}

	public void OnBtnNext ()
	{
		curCarIndex ++;
		// Wraps around: with 4 cars, Next from index 3 goes to 0 and Prev from 0 goes to 3.
		if (curCarIndex == cars.Length)
			curCarIndex = 0;
		ShowCar(curCarIndex);
	}

	public void OnBtnPrev ()
	{
		curCarIndex --;
		if (curCarIndex == -1)
			curCarIndex = cars.Length - 1;
		ShowCar(curCarIndex);
	}

	public void OnBtnBuy ()
	{
		var moneyValue = money.GetMoney();
		var carPrice = cars[curCarIndex].GetComponent<CarLocked>().carPrice;
		// Only opens a dialog; the purchase itself happens in PlayerBuyCar.
		if (moneyValue >= carPrice)
			guiController.ShowDialogBuying();
		else
			guiController.ShowDialogNoMoney();
	}

	public void FreeCoinsReward()
	{
		money.AddMoney(freeCoinsReward, false);
    }

    public void OnBtnFreeCoins()
    {
        guiController.ShowDialogFreeCoins();
    }

    public void OnBtnShowRewardedVideo()
    {
		// A false result means no video was shown, so the player is told instead.
		var isVideoShown = AdsManager.Instance.ShowAdsReward();
		if (!isVideoShown)
			guiController.ShowDialogNoVideo();
    }

	public void OnBtnSelect ()
	{
		selCarIndex = curCarIndex;
		PlayerPrefs.SetInt("SelectedCarIndex", selCarIndex);
		// Redrawn so the selected label replaces the select button.
		ShowCar(curCarIndex);
	}

	void ShowCar (int index)
	{
		foreach (GameObject car in cars)
			car.SetActive(false);
		cars[index].SetActive(true);
		CheckCarLock();
	}

	void CheckCarLock ()
	{
		var lockedScript = cars[curCarIndex].GetComponent<CarLocked>();
		if (lockedScript.carLocked)
		{
			// A car marked locked opens when "Car{index}Open" is 1, e.g. "Car2Open" for index 2. A
			// missing key counts as 0 and keeps the car locked.
			var carOpen = 0;
			if (PlayerPrefs.HasKey("Car" + curCarIndex + "Open"))
				carOpen = PlayerPrefs.GetInt("Car" + curCarIndex + "Open");
			if (carOpen == 0)
				lockedScript.carLocked = true;
			else if (carOpen == 1)
				lockedScript.carLocked = false;
		}
		if (lockedScript.carLocked)
		{
			guiController.CarLocked(true);
			guiController.SetPrice(lockedScript.carPrice);
		}
		else
		{
			guiController.CarLocked(false);
			// Select state is shown only for unlocked cars.
			CheckCarSelect();
		}
	}

	void CheckCarSelect()
	{
		if (curCarIndex == selCarIndex)
			guiController.CarSelected(true);
		else
			guiController.CarSelected(false);
	}

	public void PlayerBuyCar ()
	{
		var carPrice = cars[curCarIndex].GetComponent<CarLocked>().carPrice;
		// Deducts the price by adding a negative amount, then stores the unlock and redraws the
		// car.
		money.AddMoney(-carPrice, false);
		PlayerPrefs.SetInt("Car" + curCarIndex + "Open", 1);
		cars[curCarIndex].GetComponent<CarLocked>().carLocked = false;
		ShowCar(curCarIndex);
	}
}
