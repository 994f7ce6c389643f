// UniRate stand-in (working replacement, written from the game's calls): counts uses and days
// since the first launch, says when to prompt for a rating, remembers a rating or a reminder, and
// receives the two messages the rate screen sends by name.
using System;
using UnityEngine;

public class UniRate : MonoBehaviour
{
    public delegate void OnPromptedForRatingDelegate();
    public delegate void OnUserAttemptToRateDelegate();
    public delegate void OnUserWantReminderToRateDelegate();

    public event OnPromptedForRatingDelegate OnPromptedForRating;
    public event OnUserAttemptToRateDelegate OnUserAttemptToRate;
    public event OnUserWantReminderToRateDelegate OnUserWantReminderToRate;

    /// <summary>Uses (launches) before the first prompt.</summary>
    public int usesUntilPrompt = 10;

    /// <summary>Days before the first prompt.</summary>
    public float daysUntilPrompt = 3f;

    /// <summary>Days a "remind me later" waits.</summary>
    public float remindPeriod = 1f;

    /// <summary>The clock the rules read; a test may move it.</summary>
    public static Func<DateTime> Now = () => DateTime.UtcNow;

    private const string UsesKey = "UniRateUseCount";
    private const string FirstUseKey = "UniRateFirstUseDate";
    private const string RatedKey = "UniRateRated";
    private const string RemindKey = "UniRateRemindDate";

    private static UniRate _instance;

    public static UniRate Instance
    {
        get
        {
            if (!_instance) _instance = FindObjectOfType<UniRate>() ?? new GameObject("UniRateManager").AddComponent<UniRate>();
            return _instance;
        }
    }

    private void Awake()
    {
        if (!PlayerPrefs.HasKey(FirstUseKey)) PlayerPrefs.SetString(FirstUseKey, Now().ToBinary().ToString());
        PlayerPrefs.SetInt(UsesKey, PlayerPrefs.GetInt(UsesKey, 0) + 1);
    }

    private static DateTime Read(string key)
    {
        return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(key, Now().ToBinary().ToString())));
    }

    public int usesCount => PlayerPrefs.GetInt(UsesKey, 0);

    public bool ShouldPromptForRating()
    {
        if (PlayerPrefs.GetInt(RatedKey, 0) == 1) return false;
        if (PlayerPrefs.HasKey(RemindKey)) return (Now() - Read(RemindKey)).TotalDays >= remindPeriod;
        return usesCount >= usesUntilPrompt && (Now() - Read(FirstUseKey)).TotalDays >= daysUntilPrompt;
    }

    public void PromptIfNetworkAvailable()
    {
        if (ShouldPromptForRating()) OnPromptedForRating?.Invoke();
    }

    public void Reset()
    {
        PlayerPrefs.DeleteKey(RatedKey);
        PlayerPrefs.DeleteKey(RemindKey);
        PlayerPrefs.SetInt(UsesKey, 0);
        PlayerPrefs.SetString(FirstUseKey, Now().ToBinary().ToString());
    }

    private void UniRateUserWantToRate()
    {
        PlayerPrefs.SetInt(RatedKey, 1);
        OnUserAttemptToRate?.Invoke();
        Application.OpenURL("market://details?id=" + "app");
    }

    private void UniRateUserWantRemind()
    {
        PlayerPrefs.SetString(RemindKey, Now().ToBinary().ToString());
        OnUserWantReminderToRate?.Invoke();
    }
}
