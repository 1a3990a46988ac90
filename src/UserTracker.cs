/// <summary>
/// Tracks play statistics across runs in static fields saved through GamePrefs: install time, total
/// and per-session play time, the gap since the last quit, and coin and money spent.
/// OnApplicationStart loads the stored values, so anything read before it starts from zero. Pause
/// and resume record wall-clock time so that paused seconds are removed from the realtime clock,
/// and OnApplicationQuit folds this run into the totals and stores the quit time. UseCoin and
/// UseMoney add to running totals and save at once. OnGUI draws a toggled debug panel with the
/// figures and a Reset button.
/// </summary>
public static class UserTracker
{
    /// <summary>
    /// Reset removes these keys with PlayerPrefs.DeleteKey, except the install time, which it
    /// rewrites.
    /// </summary>
    private static readonly string KeyInstallTime = "InstallTime";
    private static readonly string KeyQuitTime = "QuitTime";
    private static readonly string KeyTotalPlayedTime = "TotalPlayedTime";
    private static readonly string KeySessionCount = "SessionCount";
    private static readonly string KeySessionAverageTime = "SessionAverageTime";
    private static readonly string KeyUsedCoin = "UsedCoin";
    private static readonly string KeyUsedMoney = "UsedMoney";

    private static System.DateTime _installTime;
    private static float _totalPlayedTime;
    private static int _sessionCount;
    private static float _sessionAverageTime;
    private static int _usedCoin;
    private static float _usedMoney;
    /// <summary>
    /// Real seconds since startup, unaffected by Time.timeScale.
    /// </summary>
    private static float PassedTime { get => UnityEngine.Time.realtimeSinceStartup; }
    /// <summary>
    /// Wall-clock moment of the last pause; its duration is added on resume.
    /// </summary>
    private static System.DateTime _pauseTime;
    /// <summary>
    /// Seconds between the stored quit time and this start, floored at zero.
    /// </summary>
    private static float _sessionDeltaTime;
    /// <summary>
    /// Seconds spent paused in this run, subtracted from PassedTime.
    /// </summary>
    private static float _pausedTime;
    /// <summary>
    /// For example, 600 s since startup with 120 s paused gives 480.
    /// </summary>
    public static float CurrentPlayedTime { get => PassedTime - _pausedTime; }
    /// <summary>
    /// Saved total from earlier runs plus this run's played time.
    /// </summary>
    public static float TotalPlayedTime { get => _totalPlayedTime + CurrentPlayedTime; }
    public static float DailyPlayedTime
    {
        get
        {
            var currentTime = Helper.CurrentTime;
            float existTime = currentTime.GetTotalSeconds(_installTime);
            // Returns 0 unless GetTotalSeconds gives a positive span; below one day's value the
            // total is returned undivided, and a total of 7200 over days 4 gives 1800.
            if (existTime > 0)
            {
                var totalPlayedTime = TotalPlayedTime;
                var days = existTime.ToDays();
                return days >= 1 ? totalPlayedTime / days : totalPlayedTime;
            }
            return 0;
        }
    }
    public static float SessionAverageTime { get => _sessionAverageTime; }
    public static float SessionDeltaTime { get => _sessionDeltaTime; }
    public static int UsedCoin { get => _usedCoin; }
    public static float UsedMoney { get => _usedMoney; }

    public static void UseCoin(int coin)
    {
        // Adds and saves immediately; a negative amount lowers the total.
        _usedCoin += coin;
        GamePrefs.SetInt(KeyUsedCoin, _usedCoin);
    }

    public static void UseMoney(float money)
    {
        _usedMoney += money;
        GamePrefs.SetFloat(KeyUsedMoney, _usedMoney);
    }

    public static void OnApplicationStart()
    {
        var currentTime = Helper.CurrentTime;
        // When no DateTime comes back, this counts as the first run, so the current time is
        // recorded and saved.
        if (GamePrefs.GetDateTime(KeyInstallTime) is System.DateTime time)
        {
            _installTime = time;
        }
        else
        {
            _installTime = currentTime;
            GamePrefs.SetDateTime(KeyInstallTime, _installTime);
        }
        _totalPlayedTime = GamePrefs.GetFloat(KeyTotalPlayedTime, 0);
        _sessionCount = GamePrefs.GetInt(KeySessionCount, 0);
        _sessionAverageTime = GamePrefs.GetFloat(KeySessionAverageTime, 0);
        _usedCoin = GamePrefs.GetInt(KeyUsedCoin, 0);
        _usedMoney = GamePrefs.GetFloat(KeyUsedMoney, 0);

        if(GamePrefs.GetDateTime(KeyQuitTime) is System.DateTime quitTime)
        {
            // Clamped so that a clock set back before the last quit gives no negative gap.
            _sessionDeltaTime = UnityEngine.Mathf.Max(currentTime.GetTotalSeconds(quitTime),0);
        }
        else
        {
            _sessionDeltaTime = 0;
        }

        // The clock starts at zero for each run, so paused seconds from an earlier run must not
        // carry over.
        _pausedTime = 0;
    }

    public static void OnApplicationPause()
    {
        _pauseTime = Helper.CurrentTime;
    }

    public static void OnApplicationResume()
    {
        var currentTime = Helper.CurrentTime;
        // Only positive spans count, so resuming 300 s after the pause adds 300 s.
        float pausedTime = currentTime.GetTotalSeconds(_pauseTime);
        if (pausedTime > 0)
        {
            _pausedTime += pausedTime;
        }
    }

    public static void OnApplicationQuit()
    {

        // Rounded to whole seconds before saving.
        GamePrefs.SetFloat(KeyTotalPlayedTime, UnityEngine.Mathf.Round(TotalPlayedTime));

        // Running mean: 4 sessions averaging 300 s plus a 500 s run give (1200 + 500) / 5 = 340.
        var averageTime = (_sessionCount * _sessionAverageTime + CurrentPlayedTime) / (_sessionCount + 1);
        GamePrefs.SetInt(KeySessionCount, _sessionCount + 1);
        GamePrefs.SetFloat(KeySessionAverageTime, averageTime);

        // Read back at the next start to compute the session gap.
        GamePrefs.SetDateTime(KeyQuitTime, Helper.CurrentTime);
    }

    /// <summary>
    /// Panel visibility, switched by the Show Tracking and Hide buttons.
    /// </summary>
    private static bool _isShowing;

    private static readonly int ButtonHeight = 60;
    /// <summary>
    /// Created once on first show, with a half-transparent black texture sized to the screen at
    /// that moment.
    /// </summary>
    private static UnityEngine.GUIStyle _box;

    public static void OnGUI()
    {
        if (!_isShowing)
        {
            // While hidden, only this button is drawn; a click shows the panel in the same frame.
            if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width - 250) * 0.5f, UnityEngine.Screen.height - ButtonHeight, 250, ButtonHeight), "Show Tracking"))
            {
                _isShowing = true;
            }
            else
            {
                return;
            }
        }

        int width = UnityEngine.Screen.width;
        // Leaves the 60 px bottom button row plus a 10 px gap.
        int height = UnityEngine.Screen.height - ButtonHeight - 10;

        if (_box == null)
        {
            _box = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.box);
            _box.normal.background = Helper.CreateTexture(width, height, new UnityEngine.Color(0, 0, 0, 0.5f));
        }

        UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(0, 0, width, height), _box);
        UnityEngine.GUILayout.BeginVertical();

        UnityEngine.GUILayout.Label($"Install time: {_installTime}");
        UnityEngine.GUILayout.BeginHorizontal();
        UnityEngine.GUILayout.Label($"Total played time: {TotalPlayedTime.ToTimeString()}");
        UnityEngine.GUILayout.Label($"Last: {_totalPlayedTime.ToTimeString()}");
        UnityEngine.GUILayout.Label($"Current: {CurrentPlayedTime.ToTimeString()} (passed:{PassedTime.ToTimeString()}, paused:{_pausedTime.ToTimeString()})");
        UnityEngine.GUILayout.EndHorizontal();
        UnityEngine.GUILayout.Label($"Daily played time: {DailyPlayedTime.ToTimeString()}");
        UnityEngine.GUILayout.Label($"Session average time: {SessionAverageTime.ToTimeString()} ({_sessionCount})");
        UnityEngine.GUILayout.Label($"Session delta time: {SessionDeltaTime.ToTimeString()}");
        UnityEngine.GUILayout.Label($"Used coin: {_usedCoin}");
        UnityEngine.GUILayout.Label($"Used money: ${_usedMoney.ToString("0.00")}");

        UnityEngine.GUILayout.BeginHorizontal();
        if (UnityEngine.GUILayout.Button("Reset"))
        {
            // Restarts tracking in memory from now; the install time is saved anew and the other
            // stored keys are deleted.
            _installTime = Helper.CurrentTime;
            _totalPlayedTime = 0;
            _sessionCount = 0;
            _sessionAverageTime = 0;
            _usedCoin = 0;
            _usedMoney = 0;
            _sessionDeltaTime = 0;
            // Setting paused time to the elapsed time makes CurrentPlayedTime restart from zero
            // without touching the clock.
            _pausedTime = PassedTime;

            GamePrefs.SetDateTime(KeyInstallTime, _installTime);
            UnityEngine.PlayerPrefs.DeleteKey(KeyTotalPlayedTime);
            UnityEngine.PlayerPrefs.DeleteKey(KeySessionCount);
            UnityEngine.PlayerPrefs.DeleteKey(KeySessionAverageTime);
            UnityEngine.PlayerPrefs.DeleteKey(KeyUsedCoin);
            UnityEngine.PlayerPrefs.DeleteKey(KeyUsedMoney);
            UnityEngine.PlayerPrefs.DeleteKey(KeyQuitTime);
        }
        UnityEngine.GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.EndHorizontal();

        UnityEngine.GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.EndVertical();
        UnityEngine.GUILayout.EndArea();

        // Same bottom-row position as the show button, but 150 wide instead of 250.
        if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width - 150) * 0.5f, UnityEngine.Screen.height - ButtonHeight, 150, ButtonHeight), "Hide"))
        {
            _isShowing = false;
        }
    }
}
