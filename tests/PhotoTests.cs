/*
 * Drives the photo background and the character box on the scene screen through simulated taps and
 * touches, then checks the resulting textures, transforms and states. Each test builds a fresh app
 * with SceneScreen, which sets ALBUM_PHOTO to a JPEG made by Jpeg, or removes it, before the app
 * starts. Touch input goes through Fingers or Touches, which give Host one frame's touches and
 * step it once. The fingers field keeps the previous frame's touches, so each delta is measured
 * against them. Px and the uiCamere conversions let points be written in pixels of the 1080 x 1920
 * layout.
 */
using System;
using System.IO;
using SkiaSharp;
using UnityEngine;
using Xunit;

public class PhotoTests
{
    [Fact]
    public void AlbumPhoto_IsScaledDownAndFitsTheBackground()
    {
        // 4000 x 3000 comes back as 2048 x 1536, the same 4:3 shape scaled by 0.512 so the long
        // side is 2048; the expected scale 1.125 by 0.84375 keeps that 4:3 shape too.
        CsAppManager app = SceneScreen(Jpeg(4000, 3000, false));
        User.Tap(app.album.gameObject);
        Assert.True(Host.RunUntil(() => app.customBG.activeSelf, 5f));

        Texture photo = app.customBG.renderer.material.mainTexture;
        Assert.Equal(2048, photo.width);
        Assert.Equal(1536, photo.height);
        Assert.Equal(new Vector3(1.125f, 0.84375f, 1f), app.customBG.transform.localScale);
        Assert.False(app.defualtBackground.activeSelf);
        Assert.False(app.photoLoading.activeSelf);
    }

    [Fact]
    public void ExifOrientation6Photo_TurnsTheBackground()
    {
        CsAppManager app = SceneScreen(null);
        // The photo arrives as a CustomBGSet message to the album object, so no tap or picker runs
        // and one frame handles it.
        Host.QueueMessage(app.album.name, "CustomBGSet", Jpeg(400, 300, true));
        Host.Step();

        // The 400 x 300 photo with the orientation 6 segment is shown turned, with its parent at
        // 270 degrees and the scale pinned to (2, 1.5, 1.5).
        Assert.True(app.rot90);
        Assert.Equal(270f, app.customBG.transform.parent.eulerAngles.z, 3);
        Assert.Equal(new Vector3(2f, 1.5f, 1.5f), app.customBG.transform.localScale);
        Assert.False(app.defualtBackground.activeSelf);
    }

    [Fact]
    public void PinchAndRelease_GrowWithinTheLimitAndKeepThePlace()
    {
        CsAppManager app = SceneScreen(Jpeg(4000, 3000, false));
        User.Tap(app.album.gameObject);
        Host.RunUntil(() => app.customBG.activeSelf, 5f);
        Transform bg = app.customBG.transform;
        float width = bg.localScale.x;

        // a is 400 px right and 600 px down in layout pixels; Began puts the first finger there,
        // and the test waits for the controllBG state.
        Vector3 a = new Vector3(400f, -600f, 0f) * Px;
        Fingers(app, TouchPhase.Began, a);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.controllBG, 2f));
        // Ten moves of -20 px drag the photo 200 px left with one finger before the pinch starts.
        for (int i = 1; i <= 10; i++) Fingers(app, TouchPhase.Moved, a + new Vector3(-20f * i, 0f, 0f) * Px);
        a += new Vector3(-200f, 0f, 0f) * Px;
        // A second finger appears 100 px above the first and is held still, then moves away by 75
        // px a frame for 20 frames, ending 1600 px above it while the first finger stays put.
        Fingers(app, TouchPhase.Stationary, a, a + new Vector3(0f, 100f, 0f) * Px);
        for (int i = 1; i <= 20; i++) Fingers(app, TouchPhase.Moved, a, a + new Vector3(0f, 100f + 75f * i, 0f) * Px);
        float grown = bg.localScale.x / width;
        // The growth from the pinch is only bounded here, between 12 and 15 times the first width.
        Assert.InRange(grown, 12f, 15f);

        // Both fingers lift at one point, then three seconds run with no touches; the offset from
        // the one-finger drag and the pinched scale must both survive release.
        Fingers(app, TouchPhase.Ended, a, a);
        Host.SetTouches();
        Host.Run(3f);
        Assert.Equal(-200f * Px, bg.position.x, 4);     // well inside the grown photo's limit
        Assert.Equal(grown, bg.localScale.x / width);
        Assert.Equal(CsAppManager.State.selectAnimation, app.GetState());
    }

    [Fact]
    public void PhotoDragged_MovesWithTheFingerAndStays_OrSpringsBackFromPastTheLimit()
    {
        // 2400 x 1600 is 3:2, so the background scale is 1.125 by 0.75.
        CsAppManager app = SceneScreen(Jpeg(2400, 1600, false));
        User.Tap(app.album.gameObject);
        Assert.True(Host.RunUntil(() => app.customBG.activeSelf, 5f));
        Transform bg = app.customBG.transform;
        Assert.Equal(new Vector2(1.125f, 0.75f), (Vector2)bg.localScale);

        Func<float, Vector2> up = dy => new Vector2(660f, 240f + dy);     // beside the character, below the buttons
        // Touches takes screen points directly, so dy here is in screen pixels, not the layout
        // pixels that Fingers uses.
        Touches(TouchPhase.Began, up(0f));
        Touches(TouchPhase.Moved, up(24f));
        Assert.Equal(0.0375f, bg.position.y, 4);     // 24 px of the screen's 1280 are 2 units
        Touches(TouchPhase.Ended, up(24f));
        Host.SetTouches();
        // After release and three idle seconds, the small move stays, because it is inside the
        // limit.
        Host.Run(3f);
        Assert.Equal(0.0375f, bg.position.y, 4);

        Touches(TouchPhase.Began, up(0f));
        // Ten moves of 60 px take the finger 600 px up, adding 600 * 2 / 1280 = 0.9375 units, so y
        // reaches 0.975.
        for (int i = 1; i <= 10; i++) Touches(TouchPhase.Moved, up(60f * i));
        Assert.Equal(0.0375f + 0.9375f, bg.position.y, 4);
        Touches(TouchPhase.Ended, up(600f));
        Host.SetTouches();
        Host.Run(0.1f);     // 0.35 past the limit, one spring-back closes a sixth of the gap a frame
        // The limit is 0.625, so 0.975 is 0.35 past it; after six frames the gap is 0.35 *
        // (5/6)^6, about 0.117, leaving y near 0.742.
        Assert.Equal((2f - 0.75f) / 2f + 0.35f * (float)Math.Pow(5.0 / 6.0, 6), bg.position.y, 3);
        Host.Run(3f);
        Assert.Equal((2f - 0.75f) / 2f, bg.position.y, 4);     // the limit: half the gap to the screen's 2 units
        // Only vertical moves were made, so x must still be exactly 0.
        Assert.Equal(0f, bg.position.x);
    }

    [Fact]
    public void HandleDraggedToTwiceItsDistance_ScalesCharacterAndEffectBy2()
    {
        CsAppManager app = SceneScreen(null);
        // Scene 1 is picked and its box is made ready before the sizes are read.
        GameObject character = SceneWithBox(app, 1);
        Transform box = app.resizeContoller.transform, handle = app.resizeContollerBtn.transform;
        Transform pivot = character.GetComponent<CsResizeController>().pivot.transform;
        EffectScale effect = character.GetComponentInChildren<EffectScale>();
        ParticleSystem particles = effect.GetComponent<ParticleSystem>();
        Vector3 size = pivot.localScale, effectSize = effect.transform.localScale;
        float particle = particles.startSize;

        // The finger starts 60 px up and right of the handle and ends where the handle would sit
        // at twice its distance from the box centre, so the expected factor is exactly 2.
        Vector3 from = handle.position + new Vector3(60f, 60f, 0f) * Px, to = box.position + (handle.position - box.position) * 2f;
        Drag(app, from, to);

        // The pivot, the effect transform and the particle start size must all double, to two
        // decimals.
        Assert.Equal(2f * size.x, pivot.localScale.x, 2);
        Assert.Equal(2f * size.y, pivot.localScale.y, 2);
        Assert.Equal(2f * effectSize.x, effect.transform.localScale.x, 2);
        Assert.Equal(2f * particle, particles.startSize, 2);
    }

    [Fact]
    public void BoxDraggedInAScene_MovesTheCharacterWithTheFingerAndTheBackgroundStays()
    {
        CsAppManager app = SceneScreen(null);
        Transform character = SceneWithBox(app, 7).transform;
        Camera cam = character.GetComponentInChildren<Camera>();   // the one filming the scene; vectorCam is still off
        // The pivot and the effect are expected to follow the finger, while the bg child must
        // stay; cam measures all three on the scene's screen.
        Transform[] shown = { character.GetComponent<CsResizeController>().pivot.transform, character.FindChild("effect"), character.FindChild("bg") };
        Vector3[] at = Array.ConvertAll(shown, t => cam.WorldToScreenPoint(t.position));

        // The finger moves 150 px left and 90 px up on the UI camera's screen; to is that screen
        // point turned back into a world point.
        Vector3 from = app.resizeContoller.transform.position, finger = new Vector3(-150f, 90f, 0f);
        Vector3 to = app.uiCamere.ScreenToWorldPoint(app.uiCamere.WorldToScreenPoint(from) + finger);
        Drag(app, from, to);

        for (int i = 0; i < shown.Length; i++)
        {
            // For the first two entries the expected move is the finger offset, and for bg it is
            // zero; each axis gets 2 px of slack.
            Vector3 moved = cam.WorldToScreenPoint(shown[i].position) - at[i], expected = i < 2 ? finger : Vector3.zero;
            Assert.InRange(moved.x, expected.x - 2f, expected.x + 2f);
            Assert.InRange(moved.y, expected.y - 2f, expected.y + 2f);
        }
    }

    [Fact]
    public void CancelledPick_KeepsTheBuiltInBackground()
    {
        CsAppManager app = SceneScreen(null);
        // With no photo given, the tap ends without one; a second later the loading indicator must
        // be off and the built-in background still shown.
        User.Tap(app.album.gameObject);
        Host.Run(1f);

        Assert.False(app.photoLoading.activeSelf);
        Assert.False(app.customBG.activeSelf);
        Assert.True(app.defualtBackground.activeSelf);
    }

    // A returning user (tutorial done) picks the first character, records, picks an effect and goes Next.
    static CsAppManager SceneScreen(string photo)
    {
        App.NewDevice(true);
        // Setting the variable to null removes it from the process environment.
        Environment.SetEnvironmentVariable("ALBUM_PHOTO", photo);
        CsAppManager app = App.Start();
        App.ToSceneScreen(app, 0, 2f, "robot");
        return app;
    }

    // Scene n picked on the scene screen, played, and its character's box ready; the scene's character.
    static GameObject SceneWithBox(CsAppManager app, int n)
    {
        // Tapping anim_n in the grid picks scene n; the wait on saveCharIndex confirms the pick
        // took effect.
        User.Tap(app.animationSelect.animationGrid.FindChild("anim_" + n).gameObject);
        CsContiManager scenes = app.GetContiManager();
        Assert.True(Host.RunUntil(() => scenes.saveCharIndex == n, 5f));
        // The box is usable only once playback has stopped and the handle's collider is enabled,
        // which may take up to 20 seconds.
        Assert.True(Host.RunUntil(() => !scenes.IsPlaying() && app.resizeContollerBtn.GetComponent<BoxCollider>().enabled, 20f));
        return scenes.GetsaveChar();
    }

    const float Px = 2f / 1920f;    // a pixel of the UI's 1080 x 1920 layout, in UI world units
    /// <summary>
    /// Holds the touches of the last frame sent, which Touches compares with the new points to get
    /// deltaPosition; it starts empty, so the first fingers get zero deltas.
    /// </summary>
    Touch[] fingers = new Touch[0];

    // Fingers at these points of the UI world for one frame.
    void Fingers(CsAppManager app, TouchPhase phase, params Vector3[] points)
    {
        // Each world point is projected through the UI camera and handed to Touches as a screen
        // point.
        Touches(phase, Array.ConvertAll(points, p => (Vector2)app.uiCamere.WorldToScreenPoint(p)));
    }

    // Fingers at these screen points for one frame, each moved from where it was.
    void Touches(TouchPhase phase, params Vector2[] points)
    {
        // Fingers are matched with the last frame's by index; a finger with no earlier entry gets
        // a zero delta.
        Touch[] touches = new Touch[points.Length];
        for (int i = 0; i < points.Length; i++)
            touches[i] = new Touch { phase = phase, position = points[i], deltaPosition = i < fingers.Length ? points[i] - fingers[i].position : Vector2.zero };
        // The array becomes both this frame's input and the reference for the next call.
        Host.SetTouches(fingers = touches);
        Host.Step();
    }

    // One finger down at from, moved to to in ten frames, and lifted.
    void Drag(CsAppManager app, Vector3 from, Vector3 to)
    {
        Fingers(app, TouchPhase.Began, from);
        // Each of the ten moves covers a tenth of the way from from to to, so the handlers see
        // even deltas.
        for (int i = 1; i <= 10; i++) Fingers(app, TouchPhase.Moved, Vector3.Lerp(from, to, i / 10f));
        Fingers(app, TouchPhase.Ended, to);
        // After Ended, one more frame runs after Host.SetTouches() is given no touches.
        Host.SetTouches();
        Host.Step();
    }

    // A JPEG of that size in a temp file; with rotate, an EXIF segment saying orientation 6.
    static string Jpeg(int w, int h, bool rotate)
    {
        byte[] data;
        using (SKBitmap bmp = new SKBitmap(w, h))
        {
            bmp.Erase(SKColors.SkyBlue);
            // A solid fill encoded at quality 80; only the size matters to the tests.
            data = bmp.Encode(SKEncodedImageFormat.Jpeg, 80).ToArray();
        }
        if (rotate)
        {
            byte[] exif = { 0xFF, 0xE1, 0, 34, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0, (byte)'M', (byte)'M', 0, 42, 0, 0, 0, 8,
                0, 1, 0x01, 0x12, 0, 3, 0, 0, 0, 1, 0, 6, 0, 0, 0, 0, 0, 0 };
            // The new array keeps the JPEG's first two bytes, puts the exif bytes right after
            // them, then adds the encoded data from its third byte on, so the segment sits at
            // offset 2.
            byte[] all = new byte[data.Length + exif.Length];
            all[0] = 0xFF; all[1] = 0xD8;
            exif.CopyTo(all, 2);
            Array.Copy(data, 2, all, 2 + exif.Length, data.Length - 2);
            data = all;
        }
        // A GUID in N format gives each file its own name; File.WriteAllBytes does not create the
        // voicestory-tests folder, so that folder must already exist.
        string path = Path.Combine(Path.GetTempPath(), "voicestory-tests", Guid.NewGuid().ToString("N") + ".jpg");
        File.WriteAllBytes(path, data);
        return path;
    }
}
