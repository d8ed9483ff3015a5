using System;
using System.IO;
using UnityEngine;

// Starts the app as the start command does, on a data folder of its own.
public static class App
{
    public static string DataPath { get { return Application.persistentDataPath; } }

    // A fresh device: no files, no settings but the ones a test sets after this call.
    public static void NewDevice()
    {
        string root = Path.Combine(Path.GetTempPath(), "voicestory-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("APP_DATA_PATH", Path.Combine(root, "storage"));
        Environment.SetEnvironmentVariable("APP_CACHE_PATH", Path.Combine(root, "cache"));
        foreach (string name in new[] { "APP_LANGUAGE", "MIC_WAV", "ALBUM_PHOTO", "INSTALLED_APPS" })
            Environment.SetEnvironmentVariable(name, null);
    }

    // Starts the app on the current device and runs it until the main screen shows the characters.
    public static CsAppManager Start(string popupButton = "confirm_btn")
    {
        Host.Reset();
        CsAppManager app = AppScene.Build();
        if (!User.RunToMain(app, 300f, popupButton))
            throw new Exception("main screen not reached:\n" + string.Join("\n", Host.Log));
        return app;
    }
}
