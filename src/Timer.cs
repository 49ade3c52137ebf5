/*
 * Counts race time down from the value given to SetTime once StartTimer runs, writing it to
 * GUIController each frame as preface plus timeFormat, e.g. "Time: 07.50". SaveTime freezes the
 * count. When the count reaches zero, the time-out text is shown and TimeIsOut is sent once to
 * this object's components. In testMode it shows the time since the level loaded instead and never
 * sends TimeIsOut.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
    public string preface = "Time: ";
    public string timeFormat = "00.00";
    public bool testMode;

    private float timeToWin;
    private float timeLeft;
    private bool isSaveTime;
    private bool startTimer;
    private bool msgSend;
    private GUIController guiCtrl;

    void Start()
    {
        guiCtrl = GetComponent<GUIController>();
    }

    public void SetTime(float time)
    {
        timeToWin = time;
    }

    public float GetTime()
    {
        return timeLeft;
    }

    public void SaveTime()
    {
        isSaveTime = true;
    }

    public void StartTimer()
    {
        startTimer = true;
        // Resets the countdown, so SetTime must come first; GameController calls it in Start.
        timeLeft = timeToWin;
    }

    public void AddTimer(float _timeToWin)
    {
        // Adds seconds to the remaining time; for example, 3 added to 12.5 left gives 15.5.
        timeLeft += _timeToWin;
    }

    void Update()
    {
        if (!testMode)
        {
            if (startTimer)
            {
                if (!isSaveTime)
                    timeLeft -= Time.deltaTime;

                if (timeLeft > 0f)
                {
                    guiCtrl.ShowTimer(preface + timeLeft.ToString(timeFormat));
                }
                else
                {
                    guiCtrl.ShowTimer(Strings.timeIsOut);
                    // msgSend limits TimeIsOut to a single send, while Update keeps showing the
                    // time-out text.
                    if (!msgSend)
                    {
                        SendMessage("TimeIsOut");
                        msgSend = true;
                    }
                }
            }
            else
            {
                // Before the start, the full allowance is shown and does not count down.
                guiCtrl.ShowTimer(preface + timeToWin.ToString(timeFormat));
            }
        }
        else
        {
            guiCtrl.ShowTimer(preface + Time.timeSinceLevelLoad.ToString(timeFormat));
        }
    }

}
