// The start command: builds the scene, plays the user through the first screens until the shelf shows the
// downloaded characters, prints the app's log.
using System;
using UnityEngine;

public static class Program
{
    const float Bound = 300f;   // seconds of app time

    public static int Main()
    {
        Host.Reset();
        CsAppManager app = AppScene.Build();
        bool shown = User.RunToMain(app, Bound);
        foreach (string line in Host.Log) Console.WriteLine(line);
        CsMain main = app.mainManager;
        foreach (GameObject card in main.mainGridList)
            Console.WriteLine("card: " + card.GetComponent<CsDisplayCharacterInfo>().characterNameLabel.text
                + (card.GetComponent<CsDisplayCharacterInfo>().IsClippingObj() ? " (downloading)" : " (downloaded)"));
        Console.WriteLine(shown ? "main screen after " + Time.time.ToString("0.0") + " s" : "main screen not reached in " + Bound + " s");
        return shown ? 0 : 1;
    }
}

// What a user does on the way to the main screen, through the host's touches and clicks only.
public static class User
{
    // Answers the mobile-data question with popupButton ("confirm_btn" or "dontagain_btn").
    public static bool RunToMain(CsAppManager app, float seconds, string popupButton = "confirm_btn")
    {
        float introSeen = -1f;
        bool started = false;
        while (!MainShown(app))
        {
            if (Time.time > seconds) return false;
            CsIntro intro = app.interactiveIntro != null ? app.interactiveIntro.GetComponent<CsIntro>() : null;
            GameObject popup = app.connector.popup;
            if (intro != null && intro.scriptMain != null && !started)
            {
                if (introSeen < 0f) introSeen = Time.time;
                if (Time.time - introSeen > 1.5f && intro.GetComponent<BoxCollider>().enabled)
                {
                    if (intro.introState != CsIntro.IntroState.Share) Swipe();
                    else if (intro.startButton.GetComponent<BoxCollider>().enabled)
                    {
                        Tap(intro.startButton.gameObject);
                        started = true;
                    }
                }
            }
            else if (popup.activeInHierarchy && !popup.animation.isPlaying)
            {
                Debug.Log("mobile-data question answered: " + popupButton);
                Tap(popup.transform.FindChild(popupButton).gameObject);
            }
            Host.Step();
        }
        return true;
    }

    // The shelf holds every card, each downloaded, on the main screen.
    public static bool MainShown(CsAppManager app)
    {
        CsMain main = app.mainManager;
        int count = main.GetCharacterManager().GetListLength();
        return count > 0 && app.interactiveIntro == null && app.GetState() == CsAppManager.State.main
            && main.gameObject.activeInHierarchy && main.mainGridList.Count == count
            && main.downloadDoneList != null && Array.TrueForAll(main.downloadDoneList, d => d);
    }

    // A tap and the frames it takes (down, up and click).
    public static void Tap(GameObject target)
    {
        Host.Click(target);
        for (int i = 0; i < 3; i++) Host.Step();
    }

    // A finger drawn right to left across the screen: the next page of the tour.
    public static void Swipe()
    {
        Vector2 from = new Vector2(Screen.width * 0.75f, Screen.height * 0.7f), to = new Vector2(Screen.width * 0.25f, from.y);
        Host.SetTouches(new Touch { phase = TouchPhase.Began, position = from });
        Host.Step();
        Host.SetTouches(new Touch { phase = TouchPhase.Moved, position = to, deltaPosition = to - from });
        Host.Step();
        Host.SetTouches(new Touch { phase = TouchPhase.Ended, position = to });
        Host.Step();
        Host.SetTouches();
    }
}
