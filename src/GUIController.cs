/*
 * Drives the in-race UI. GameController, Timer and PlayerMoney call its Show* methods to update
 * the checkpoint, timer and money texts and to spawn floating or expanding pop-ups, and it swaps
 * panels for pause, win and loss. The Text and Toggle components are cached in Awake, so every
 * referenced object must be assigned before the scene starts. The chosen control layout is kept in
 * controlGUICurrent, which stays null until SetControlType picks one. Pause and the
 * PauseOn/PauseOff coroutines show or hide that layout together with the rest of the driving UI.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GUIController : MonoBehaviour {

	public GameObject controlGUICommon;
	public GameObject controlGUI1;
	public GameObject controlGUI2;
	public GameObject controlGUI3;
	public GameObject selectControl;
	public GameObject pauseGUI;
	public GameObject gameOverGUI;
	public GameObject messagesGUI;
	public GameObject hudGUI;
	public GameObject cpCounter;
	public GameObject timer;
	public GameObject money;
	public GameObject messages;
	public GameObject restartBtn;
	public GameObject floatingMessages;
	public GameObject expandingMessages;
	public GameObject toggleConfigGO;
	public GameObject toggleAbsGO;
	public GameObject toggleTcGO;
	public GameObject toggleEspGO;

	private Text messagesTxt;
	private Text cpCounterTxt; 
	private Text moneyTxt; 
	private Text timerTxt;

	private Toggle toggleConfig;
	private Toggle toggleAbs;
	private Toggle toggleTc;
	private Toggle toggleEsp;

	/// <summary>
	/// Null until SetControlType chooses layout 0, 1 or 2.
	/// </summary>
	private GameObject controlGUICurrent;
	/// <summary>
	/// These hold the color to restore after a highlight and the count of ChangeColor runs still
	/// waiting.
	/// </summary>
	private Color moneyColor;
	private int colorRuns;

	void Awake()
	{
		messagesTxt = messages.GetComponent<Text>();
		cpCounterTxt = cpCounter.GetComponent<Text>();
		moneyTxt = money.GetComponent<Text>();
		timerTxt = timer.GetComponent<Text>();

		toggleConfig = toggleConfigGO.GetComponent<Toggle>();
		toggleAbs = toggleAbsGO.GetComponent<Toggle>();
		toggleTc = toggleTcGO.GetComponent<Toggle>();
		toggleEsp = toggleEspGO.GetComponent<Toggle>();
	}

	void Start()
	{
		// Matches the ABS, TC and ESP toggles' visibility to the config toggle's starting state.
		OnToggleConfig();
	}

	public void Pause(bool pause)
	{
		controlGUICommon.SetActive(!pause);
		// Skipped while no control layout has been chosen yet.
		if (controlGUICurrent)
			controlGUICurrent.SetActive(!pause);
		pauseGUI.SetActive(pause);
		hudGUI.SetActive(!pause);
		messagesGUI.SetActive(!pause);
	}

	public void WinMessage()
	{
		messagesTxt.text = Strings.playerWin;
		messages.SetActive(true);     
	}

	public void LoseMessage()
	{
		messagesTxt.text = Strings.playerLose;
		messages.SetActive(true); 
	}

	public void PlayerWin()
	{
		// Shows every direct child of the game-over panel; a win then hides the restart button,
		// while a loss keeps it.
		foreach (Transform child in gameOverGUI.transform)
			child.gameObject.SetActive(true);
		restartBtn.SetActive(false);
	}

	public void PlayerLose()
	{
		foreach (Transform child in gameOverGUI.transform)
			child.gameObject.SetActive(true);
	}

	public void PlayerReward(string message)
	{
		messagesTxt.text = message;
		// Shows the text now and hides it again 2.5 seconds of scaled time later.
		StartCoroutine("ShowAndHide");
	}

	IEnumerator ShowAndHide()
	{
		messages.SetActive(true);

		yield return new WaitForSeconds(2.5f);
		messages.SetActive(false);
	}

	public void ShowFloatingMessage(string msg)
	{
		GameObject floatingMsg = (GameObject)Instantiate(floatingMessages, Vector3.zero, Quaternion.identity);
		// Parented under messagesGUI so it sits in the message canvas; FloatingMessages then
		// recenters it in its Start.
		floatingMsg.transform.SetParent(messagesGUI.transform);
		floatingMsg.GetComponent<Text>().text = msg;
	}

	public void ShowExpandingMessage(string msg)
	{
		GameObject expandingMsg = (GameObject)Instantiate(expandingMessages, Vector3.zero, Quaternion.identity);
		// Same placement as the floating message; ExpandingMessages recenters it and grows it from
		// there.
		expandingMsg.transform.SetParent(messagesGUI.transform);
		expandingMsg.GetComponent<Text>().text = msg;
	}

	public void ShowCPCounter(string message)
	{
		cpCounterTxt.text = message;
    }

	public void ShowTimer(string message)
	{
		timerTxt.text = message;
    }

	public void ShowMoney(string message)
	{
		moneyTxt.text = message;
	}

	public void ShowMoney(string message, Color clr)
	{
        moneyTxt.text = message;
        // Also tints the text; ChangeColor handles how overlapping calls restore the original
        // color.
        StartCoroutine("ChangeColor", clr);
	}

	IEnumerator ChangeColor(Color clr)
	{
		// Highlights the money text for one second after the latest change, then restores the color
		// captured when the first overlapping run began.
		if (colorRuns++ == 0)
			moneyColor = moneyTxt.color;
        // Example: calls at t=0 and t=0.5 raise the count to 1 and then 2. The first run ends at
        // t=1 leaving 1, so the tint stays until the second run ends at t=1.5.
        moneyTxt.color = clr;

        yield return new WaitForSeconds(1f);
        if (--colorRuns == 0)
            moneyTxt.color = moneyColor;
	}
    
	public void OnToggleConfig()
	{
		if (toggleConfig.isOn)
		{
			toggleAbsGO.SetActive(true);
			toggleTcGO.SetActive(true);
			toggleEspGO.SetActive(true);
		}
		else
		{
			toggleAbsGO.SetActive(false);
			toggleTcGO.SetActive(false);
			toggleEspGO.SetActive(false);
		}
	}

	/// <summary>
	/// These set the assist toggles directly; assigning isOn also fires that toggle's value-changed
	/// listeners.
	/// </summary>
	void SetTC(bool set)
	{
		toggleTc.isOn = set;
	}

	void SetABS(bool set)
	{
		toggleAbs.isOn = set;
	}

	void SetESP(bool set)
	{
		toggleEsp.isOn = set;
	}


	/// <summary>
	/// Values 0 to 2 pick controlGUI1 to controlGUI3, hide the selector and run the
	/// PauseOn/PauseOff pair. A value of -1 shows the selector, and any other value does nothing.
	/// </summary>
	void SetControlType(int type)
	{
		switch (type)
		{
			case 0:
				controlGUICurrent = controlGUI1;
				controlGUICurrent.SetActive(true);
				selectControl.SetActive(false);
				// PauseOn hides the driving UI after one frame and PauseOff shows it again after
				// two, so the UI is off for a single frame.
				StartCoroutine("PauseOn");
				StartCoroutine("PauseOff");
				break;
			case 1:
				controlGUICurrent = controlGUI2;
				controlGUICurrent.SetActive(true);
				selectControl.SetActive(false);
				StartCoroutine("PauseOn");
				StartCoroutine("PauseOff");
				break;
			case 2:
				controlGUICurrent = controlGUI3;
				controlGUICurrent.SetActive(true);
				selectControl.SetActive(false);
				StartCoroutine("PauseOn");
				StartCoroutine("PauseOff");
				break;
			case -1:
				selectControl.SetActive(true);
				break;
		}
	}

	IEnumerator PauseOn()
	{
		yield return null;
		controlGUICommon.SetActive(false);
        controlGUICurrent.SetActive(false);
		hudGUI.SetActive(false);
		messagesGUI.SetActive(false);
	}

	IEnumerator PauseOff()
	{
		yield return null;
		yield return null;
		controlGUICommon.SetActive(true);
        controlGUICurrent.SetActive(true);
		hudGUI.SetActive(true);
		messagesGUI.SetActive(true);
	}

	/// <summary>
	/// Hides only the third layout; controlGUICurrent still points at it, so a later Pause(false)
	/// or PauseOff shows it again.
	/// </summary>
	void DisableWheel()
	{
		controlGUI3.SetActive(false);
	}
}
