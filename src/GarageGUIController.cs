/*
 * Updates the garage screen for GarageController: it toggles the select, buy, price and lock
 * widgets for the car on display, opens the purchase and reward dialogs, and shows the balance
 * that PlayerMoney pushes in.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GarageGUIController : MonoBehaviour {

	public GameObject selectBtn;
	public GameObject selectLbl;
	public GameObject priceLbl;
	public GameObject buyBtn;
	public GameObject lockIcon;
	private string prefacePrice = "price : ";

    public GameObject dialogBuying;
    public GameObject dialogNoMoney;
    public GameObject dialogNoVideo;
    public GameObject dialogFreeCoins;

    public Text moneyTxt; 
    private Color moneyColor;
    private int colorRuns;

	public void CarLocked (bool locked)
	{
		selectBtn.SetActive(!locked);
		// The selected label is always cleared here; CarSelected sets it again for unlocked cars.
		selectLbl.SetActive(false);
		// Toggles the price label's parent, so its whole frame shows only for locked cars.
		priceLbl.transform.parent.gameObject.SetActive(locked);
		buyBtn.SetActive(locked);
		lockIcon.SetActive(locked);
	}

	public void SetPrice(int price)
	{
		// A price of 500 reads "price : 500".
		priceLbl.GetComponent<Text>().text = prefacePrice + price;
	}

	public void CarSelected (bool selected)
	{
		selectBtn.SetActive(!selected);
		selectLbl.SetActive(selected);
	}

    public void ShowDialogBuying ()
    {
        dialogBuying.SetActive(true);
    }

    public void ShowDialogNoMoney ()
    {
        dialogNoMoney.SetActive(true);
    }

    public void ShowDialogNoVideo()
    {
        dialogNoVideo.SetActive(true);
    }

    public void ShowDialogFreeCoins()
    {
        dialogFreeCoins.SetActive(true);
    }

    public void ShowMoney(string message)
    {
        moneyTxt.text = message;
    }

    public void ShowMoney(string message, Color clr)
    {
        moneyTxt.text = message;
        StartCoroutine("ChangeColor", clr);
    }

    /// <summary>
    /// Highlights the balance for one second after the latest change, then restores the color
    /// captured when the first overlapping run began.
    /// </summary>
    IEnumerator ChangeColor(Color clr)
    {
        // colorRuns counts runs still waiting. A second call 0.4 seconds into a run keeps the tint
        // until 1.4 seconds, when the count returns to 0.
        if (colorRuns++ == 0)
            moneyColor = moneyTxt.color;
        moneyTxt.color = clr;

        yield return new WaitForSeconds(1f);
        if (--colorRuns == 0)
            moneyTxt.color = moneyColor;
    }
}
