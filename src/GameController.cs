/*
 * Runs one race. Awake activates the car saved in preferences at startPoint and sends it to this
 * object's components through SetCar, and Start hands timeToWin to the Timer. Checkpoint and
 * finish triggers call in here to pay rewards and update the GUIController, while the Timer's
 * TimeIsOut message ends the race as a loss. Once either outcome fires, isGameOver blocks further
 * rewards, wins and Escape-key pausing. The class also pauses through Time.timeScale and
 * AudioListener, changes scenes, and puts the car back on the last reset point.
 */
using System.Collections;
using UnityEngine;

public class GameController : MonoBehaviour
{
    public bool isFreeRide;
    public Transform startPoint;
    public float timeToWin;
    public int rewardForCheckpoint;
    public int rewardForWin;
    public GameObject[] cars;

    private GUIController guiCtrl;
    private bool isGameOver;
    private bool isPause;
    [HideInInspector]
    public bool timerStarted;

    public Transform carArrow;
    private Timer timer;
    private PlayerMoney money;
    private GameObject curCar;
    /// <summary>
    /// Set to startPoint in LoadCar and moved by SetResetPoint; ResetCar needs it.
    /// </summary>
    private Transform resetPoint;
    /// <summary>
    /// Optional; when it is unset, ResetCar faces the car along resetPoint.right.
    /// </summary>
    private Transform lookAtPoint;

    private string loadingScene = "loading"; 
    private string menuScene = "menu";

    void Awake()
    {
        // Runs during Awake, so SetCar is delivered before any Start on this object.
        LoadCar();
        guiCtrl = GetComponent<GUIController>();
        timer = GetComponent<Timer>();
        money = GetComponent<PlayerMoney>();
    }

    void Start()
    {
        timer.SetTime(timeToWin);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !isGameOver)
            SetPause();
    }

    void LoadCar()
    {
        // Defaults to the first car when no selection is stored; a stored index is used as is.
        int carIndex = 0; 
        if (PlayerPrefs.HasKey("SelectedCarIndex"))
            carIndex = PlayerPrefs.GetInt("SelectedCarIndex");
        
        // Every car is hidden first so only the chosen one stays active.
        foreach (GameObject car in cars)
            car.SetActive(false);
         
        curCar = cars[carIndex];
        curCar.SetActive(true);
        curCar.transform.position = startPoint.position;
        curCar.transform.rotation = startPoint.rotation;
        SetResetPoint(startPoint);
        carArrow.gameObject.GetComponent<CarArrow>().SetTarget(curCar.transform);

        // SendMessage reaches each component on this GameObject that has a SetCar method.
        SendMessage("SetCar", curCar);
    }

    void SetCP(string msg)
    {
        guiCtrl.ShowCPCounter(msg);
    }

    public void StartTimer()
    {
        timerStarted = true;
        timer.StartTimer();
        guiCtrl.ShowExpandingMessage(Strings.go);
    }

	public void CheckpointTriggered(string msg)
	{
		if (timerStarted && !isGameOver)
		{
            // Pays rewardForCheckpoint without sound and shows it as a pop-up, e.g. "+100" for a
            // reward of 100.
            money.AddMoney(rewardForCheckpoint, false);
            guiCtrl.ShowFloatingMessage("+" + rewardForCheckpoint);
			guiCtrl.ShowCPCounter (msg);
		}
	}

    public void FinishLineTriggered(string msg)
    {
        // A finish counts once, only while time remains. SaveTime freezes the countdown above zero,
        // so TimeIsOut is never sent afterward.
        if (timerStarted && !isGameOver && timer.GetTime() > 0f)
        {
            timer.SaveTime();
            guiCtrl.ShowCPCounter(msg);
            isGameOver = true;
            StartCoroutine("PlayerWin");
        }
    }

    public void DisplayCpCounter(string msg)
    {
        guiCtrl.ShowCPCounter(msg);
    }

    public void AddMoney(int _money)
    {
		money.AddMoney(_money, false);
    }

    /// <summary>
    /// Received by name from Timer's SendMessage once the countdown reaches zero.
    /// </summary>
    private void TimeIsOut()
    {
        isGameOver = true;
        StartCoroutine("PlayerLose");
    }

    IEnumerator PlayerWin()
    {
        guiCtrl.WinMessage();
        money.AddMoney(rewardForWin, false);
        guiCtrl.ShowFloatingMessage("+" + rewardForWin);

        // Marks the level complete under the scene name plus "Complete"; for a scene named track1
        // the key is track1Complete, set to 1.
        PlayerPrefs.SetInt(Application.loadedLevelName + "Complete", 1);

        // The one-second wait runs on scaled time, so pausing during it delays the game-over
        // panel.
        yield return new WaitForSeconds(1f);
        guiCtrl.PlayerWin();
    }

    IEnumerator PlayerLose()
    {
        guiCtrl.LoseMessage();

        yield return new WaitForSeconds(1f);
        guiCtrl.PlayerLose();
    }

    public void OnBtnRestart()
    {
        // Any pause is undone before leaving, because timeScale and the audio pause carry over
        // into the next scene.
        Time.timeScale = 1.0f;
        AudioListener.pause = false;

        // The loading scene's LevelLoader reads "playerLevel" to load this scene again.
        PlayerPrefs.SetString("playerLevel", Application.loadedLevelName);
        Application.LoadLevel(loadingScene);
    }

	public void OnBtnMenu()
    {
        Time.timeScale = 1.0f;
        AudioListener.pause = false;
        Application.LoadLevel(menuScene);
    }

    public void SetPause()
    {
        isPause = !isPause;
        AudioListener.pause = isPause;
        guiCtrl.Pause(isPause);
        // Pausing slows scaled time to nearly zero rather than stopping it.
        if (isPause)
            Time.timeScale = 0.000000001f;
        else
            Time.timeScale = 1.0f; 
    }

    public void SetResetPoint(Transform point)
    {
        resetPoint = point;
    }

    public void SetLookAtPoint(Transform point)
    {
        lookAtPoint = point;
    }

    public void ResetCar()
    {
        // Outside free ride the car is placed 1 unit above the reset point.
        if (!isFreeRide)
            curCar.transform.position = new Vector3(resetPoint.position.x, resetPoint.position.y + 1f, resetPoint.position.z);
        else
            curCar.transform.position = resetPoint.position;

        // With no look-at point the car faces resetPoint's right axis. Otherwise it turns toward
        // that point at its own height, so only its heading changes.
        if (!lookAtPoint)
            curCar.transform.rotation = Quaternion.LookRotation(resetPoint.right);
        else
            curCar.transform.LookAt(new Vector3(lookAtPoint.transform.position.x, curCar.transform.position.y, lookAtPoint.transform.position.z));
    }
}
