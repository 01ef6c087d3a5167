/*
 * Wraps the Google Play Games platform for sign-in and achievements. Constructing an object
 * configures and activates the platform, tries to authenticate if the local user is not signed in,
 * and publishes the object through the static instance. Login then toggles between signing out and
 * signing in, and the achievement methods read each achievement's unlocked state before acting on
 * it. Results of sign-in and unlock requests are written only to MobileDebug.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GooglePlay {

    /// <summary>
    /// Set at the end of the constructor, so it stays null until an object is built and then holds
    /// the most recently built one.
    /// </summary>
    public static GooglePlay instance;

    public GooglePlay()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        PlayGamesPlatform.DebugLogEnabled = true;

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        if (Social.localUser.authenticated)
        {
            MobileDebug.Log("You are logged in as: " + Social.localUser.userName);
        }
        else
        {
            // The second argument is the silent flag; false here lets sign-in show its UI, and the
            // callback only logs the outcome.
            PlayGamesPlatform.Instance.Authenticate((succes) => OnSignIn(succes), false);
        }

        instance = this;

    }

    public bool isLoggedIn() {
        return Social.localUser.authenticated;
    }

    private void OnSignIn(bool succes)
    {
        MobileDebug.Log("Login: " + succes);
    }

    /// <summary>
    /// Acts as a toggle: signs out when already authenticated, otherwise starts authentication with
    /// the silent flag set to true.
    /// </summary>
    public void Login()
    {
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.SignOut();
            
        }
        else {
            PlayGamesPlatform.Instance.Authenticate((succes) => OnSignIn(succes), true);
        }
    }

    public bool isAchActivated(string achId) {
        return PlayGamesPlatform.Instance.GetAchievement(achId).IsUnlocked;
    }

    public void WriteName()
    {
        MobileDebug.Log("Name: " + Social.localUser.userName);
    }

    public void ShowAchievements()
    {
        MobileDebug.Log("Show Achievements clicked...");
        Social.Active.ShowAchievementsUI();
    }

    public void ActivateAchievement(string achievementId)
    {

        // Checking the unlocked state first means an achievement that is already unlocked is only
        // logged, not requested again.
        if (!PlayGamesPlatform.Instance.GetAchievement(achievementId).IsUnlocked)
        {
            PlayGamesPlatform.Instance.UnlockAchievement(achievementId, (bool sucess) => OnAchievementUnlock(sucess));
            // This log runs right after the request is sent, before OnAchievementUnlock reports
            // whether it succeeded.
            MobileDebug.Log("Achievement unlocked: " + PlayGamesPlatform.Instance.GetAchievement(achievementId).Name);
        }
        else
        {
            MobileDebug.Log("Achievement already activated: " + PlayGamesPlatform.Instance.GetAchievement(achievementId).Name);
        }

    }

    private void OnAchievementUnlock(bool succes)
    {
        MobileDebug.Log("Achievement unlock: " + succes);
    }
}
