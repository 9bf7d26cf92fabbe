/*
 * Runs a countdown whose state is static, so any code can set, run, pause or stop it and learn of
 * changes through Action events. Each frame while it is running and unpaused, elapsed time is
 * subtracted, and the timer stops once the time would drop below zero. The scene instance stored
 * in Start shows the rounded seconds and pulses the text with a tick sound below five.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using static GhostBuster.Model;

public class Timer : MonoBehaviour
{
    private static Timer self;
    public Text text;

    public static Action OnSet;
    public static Action OnReset;
    public static Action OnStart;
    public static Action OnStop;
    public static Action<int> OnChange;
    private bool tweening;

    #region Properties
    public static int Max{ get; private set; }
    public static float Value{ get; private set; }
    public static int ValueInt{ get; private set; }
    public static bool Running{ get; private set; }
    public static bool Paused{ get; private set; }
    #endregion

    #region MonoBehaviour
    private void Start()
    {
        self = this;        
    }

    private void Update()
    {
        if (!Running || Paused) return;
        // This calls the static overload. A false result means the time was pushed below zero and
        // clamped to 0.
        if (!Update(-Time.deltaTime)) {
            Stop();
        }
    }
    #endregion

    #region [Methods] Static
    public static void Set (int value)
    {
        Max = value;
        SetTime(value);

        if (OnSet != null) OnSet();
    }

    /// <summary>
    /// Restores Max without touching Running, so a running timer keeps counting down from the top.
    /// </summary>
    public static void Reset() {
        SetTime(Max);

        if (OnReset != null) OnReset();
    }

    public static void Run() {
        if (Running) return;

        Running = true;
        Paused = false;

        if (OnStart != null) OnStart();
    }

    public static void Stop(bool dispatch = true) {
        if (!Running) return;

        Running = false;
        Paused = false;

        if (dispatch && OnStop != null) OnStop();
    }

    public static void TogglePause() {
        Paused = !Paused;
    }

    public static bool Update (float diff) {
        if (diff == 0) return true;

        return SetTime(Value + diff);
    }

    private static bool SetTime (float value)
    {
        if (value == Value) return true;

        var newValue = value < 0 ? 0 : value;
        Value = newValue;

        // OnChange receives the change in rounded seconds. Going from 3.6 to 3.4 rounds 4 down to
        // 3 and passes -1.
        var newInt = Mathf.RoundToInt(newValue);
        var intDiff = newInt - ValueInt;

        ValueInt = newInt;

        if (intDiff != 0)
        {
            update();
            if (OnChange != null) OnChange(intDiff);
        }

        // Reaching exactly 0 still returns true, so the timer stops only on the next decrease.
        return value >= 0;
    }
    #endregion

    #region [Methods] Private
    private static void update() {
        if (self == null) return;

        var str = ValueInt.ToString();
        // Strings longer than five characters are shown from the fourth character on.
        if (str.Length > 5) {
            self.text.text = str.Substring(3);
        } else {
            self.text.text = str;
        }
        var tr = self.text.transform;
        // The tweening flag blocks a new pulse until CompleteDecrease clears it, so the tick
        // sounds at most once per pulse.
        if(ValueInt<5 && !self.tweening){
          self.tweening = true;
          iTween.ValueTo(self.gameObject, iTween.Hash("from", tr.localScale, "to", new Vector3(1.2f, 1.2f, 1), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuart, "onupdate", "UpdateIncrease", "oncomplete", "CompleteIncrease"));
          Sound.TickAudio();
        }
    }
    #endregion
    #region OverlayHandlers
    public static void StopForGenericOverlay() {

    }

    public static void ProceedFromGenericOverlay() {

    }
    #endregion

    public void UpdateIncrease(Vector3 scale){
      self.text.transform.localScale = scale;
    }

    /// <summary>
    /// iTween calls this by name when the scale-up finishes, and it starts the 0.2 second return to
    /// scale 1.
    /// </summary>
    public void CompleteIncrease(){
      iTween.ValueTo(self.gameObject, iTween.Hash("from", self.text.transform.localScale, "to", Vector3.one, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuart, "onupdate", "UpdateDecrease", "oncomplete", "CompleteDecrease"));
    }

    public void UpdateDecrease(Vector3 scale){
      self.text.transform.localScale = scale;
    }

    public void CompleteDecrease(){
      self.tweening = false;
    }
}
