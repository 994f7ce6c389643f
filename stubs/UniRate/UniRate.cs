// UniRate stand-in (working replacement, written from the game's calls): counts uses and days
// since the first launch, says when to prompt for a rating (and raises OnPromptedForRating when it
// says yes, as the game then shows its rate screen), remembers a rating or a reminder, and receives
// the two messages the rate screen sends by name; their events come on the next frame, as the
// store page's answer would.
using System;
using System.Collections;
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
        bool prompt;
        if (PlayerPrefs.GetInt(RatedKey, 0) == 1) prompt = false;
        else if (PlayerPrefs.HasKey(RemindKey)) prompt = (Now() - Read(RemindKey)).TotalDays >= remindPeriod;
        else prompt = usesCount >= usesUntilPrompt && (Now() - Read(FirstUseKey)).TotalDays >= daysUntilPrompt;
        if (prompt) OnPromptedForRating?.Invoke();
        return prompt;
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
        Application.OpenURL("market://details?id=" + "app");
        StartCoroutine(NextFrame(() => OnUserAttemptToRate?.Invoke()));
    }

    private static IEnumerator NextFrame(Action action)
    {
        yield return null;
        action();
    }

    private void UniRateUserWantRemind()
    {
        PlayerPrefs.DeleteKey(RatedKey);
        PlayerPrefs.SetString(RemindKey, Now().ToBinary().ToString());
        StartCoroutine(NextFrame(() => OnUserWantReminderToRate?.Invoke()));
    }
}
