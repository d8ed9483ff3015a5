/*
 * Most tests reset Host, build a GameObject with one effect or camera component, step frames or
 * run time, and check what the component did to lights, materials or transforms. The first test
 * instead boots the app and takes the recording path to the effect screen. Touch input is given
 * with Host.SetTouches, and TapScreen turns GUI coordinates measured from the top into touch
 * positions.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The effect helpers as the engine runs them: objects built with their components, frames stepped.
public class EffectTests
{
    [Fact]
    public void VoiceEffectSmoke_GoesAwayWhenItsParticlesEnd_ThenNextWorks()
    {
        App.NewDevice();
        CsAppManager app = App.Start();
        User.Tap(app.mainManager.mainGridList[0]);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.recordSetting, 10f));
        Host.Run(3f);
        GameObject record = ((CsRecordingManager)Object.FindObjectOfType(typeof(CsRecordingManager))).recordBtn;
        User.Tap(record);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.recording, 10f));
        Host.Run(3f);
        User.Tap(record);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.selectEffect, 10f));
        GameObject robot = GameObject.Find("robot");
        Assert.True(Host.RunUntil(() => robot.GetComponent<BoxCollider>().enabled, 10f));     // the tutorial unlocks the effects

        User.Tap(robot);
        GameObject smoke = GameObject.Find("smoke(Clone)");
        Assert.NotNull(smoke);
        // The color is given as 0–255 channels divided by 255.
        Assert.Equal(new Color(0f, 150 / 255f, 136 / 255f), smoke.transform.FindChild("smoke0").GetComponent<ParticleSystem>().startColor);
        CsVoiceEffect fx = robot.transform.parent.parent.GetComponent<CsVoiceEffect>();
        Assert.True(fx.isSmoke);     // Prev and Next wait for it

        // A destroyed Unity object compares equal to null, so this waits for the smoke object to
        // be destroyed.
        Assert.True(Host.RunUntil(() => smoke == null, 3f));
        Assert.False(fx.isSmoke);
        GameObject next = GameObject.Find("btn_next");
        Assert.True(Host.RunUntil(() => next.GetComponent<BoxCollider>().enabled, 5f));
        User.Tap(next);
        Assert.True(Host.RunUntil(() => app.GetState() == CsAppManager.State.selectAnimation, 3f));
    }

    [Fact]
    public void LightFade_StaysOffForTheDelay_ThenReachesItsFinalIntensity()
    {
        Host.Reset();
        GameObject g = new GameObject("flash");
        Light light = g.AddComponent<Light>();
        light.intensity = 2f;
        CFX_LightIntensityFade fade = g.AddComponent<CFX_LightIntensityFade>();
        fade.delay = 0.5f;
        fade.finalIntensity = 0.5f;
        fade.autodestruct = true;

        // Before the 0.5 second delay ends the light is off.
        Host.Run(0.4f);
        Assert.False(light.enabled);
        Host.Run(0.6f);
        Assert.True(light.enabled);
        // After one second in all, the intensity lies between its start of 2 and its final 0.5.
        Assert.InRange(light.intensity, 1.2f, 1.3f);
        // Either end is accepted, since autodestruct may remove the object before the intensity is
        // checked again.
        Assert.True(Host.RunUntil(() => g == null || light.intensity <= 0.5f, 2f));
        Assert.Equal(0.5f, light.intensity, 3);
        Assert.True(Host.RunUntil(() => g == null, 0.2f));
    }

    [Fact]
    public void SpriteSheet_OffsetsStepByWholeRows()
    {
        Host.Reset();
        GameObject g = new GameObject("sheet");
        MeshRenderer r = g.AddComponent<MeshRenderer>();
        r.sharedMaterial = new Material((Shader)null);
        // Sixteen cells make a four by four sheet, so the offset moves in steps of 0.25: the top
        // row at y 0.75 from left to right, then the row below at 0.5.
        g.AddComponent<AnimatedTextureUV>().totalCells = 16;

        var seen = new List<Vector2>();
        for (int i = 0; i < 45; i++)
        {
            Host.Step();
            Vector2 o = r.sharedMaterial.GetTextureOffset("_MainTex");
            // Only changes are recorded, so the check does not depend on how many frames each cell
            // lasts.
            if (seen.Count == 0 || !seen[seen.Count - 1].Equals(o)) seen.Add(o);
        }
        Assert.Equal(new[] { new Vector2(0f, 0.75f), new Vector2(0.25f, 0.75f), new Vector2(0.5f, 0.75f), new Vector2(0.75f, 0.75f),
            new Vector2(0f, 0.5f), new Vector2(0.25f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.75f, 0.5f) }, seen.GetRange(0, 8));
    }

    [Fact]
    public void OrbitCamera_PinchZoomsIn()
    {
        Host.Reset();
        Transform target = new GameObject("model").transform;
        GameObject cam = new GameObject("camera");
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.AddComponent<MaxCamera>().target = target;
        Host.Run(0.5f);
        // With no touches the camera keeps its start distance of 10 from the target.
        Assert.Equal(10f, Vector3.Distance(cam.transform.position, target.position), 3);

        // Two fingers move apart, the upper one up and the lower one down, which must bring the
        // camera closer.
        Host.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(360f, 700f), deltaPosition = new Vector2(0f, 30f) },
            new Touch { phase = TouchPhase.Moved, position = new Vector2(360f, 500f), deltaPosition = new Vector2(0f, -30f) });
        Host.Run(0.5f);
        // No touches: the fingers are lifted.
        Host.SetTouches();
        Host.Run(1f);
        // The camera ends nearer than its start of 10 but not on the target, and stays on the axis
        // it started on.
        Assert.InRange(Vector3.Distance(cam.transform.position, target.position), 0.6f, 9f);
        Assert.Equal(0f, cam.transform.position.x, 3);
    }

    [Fact]
    public void MatCapSample_MaterialButtonSwitchesTheMaterialAndKeepsTheMatCap()
    {
        Host.Reset();
        GameObject model = new GameObject("model");
        Renderer r = model.AddComponent<MeshRenderer>();
        SampleScene sample = new GameObject("sample").AddComponent<SampleScene>();
        sample.model = model;
        sample.checker = new Texture2D(8, 8) { name = "checker" };
        sample.textures = new[] { new Texture2D(8, 8) { name = "gold" }, new Texture2D(8, 8) { name = "jade" } };
        sample.materials = new[] { new Material((Shader)null) { name = "Plain Material" }, new Material((Shader)null) { name = "Rim Material" } };
        Host.Step();
        Assert.Same(sample.materials[0], r.sharedMaterial);

        TapScreen(40f, 5f + 45f + 20f);     // the second texture button, on the left
        TapScreen(Screen.width - 105f, 5f + 45f + 20f);     // the second material button, on the right
        Assert.Same(sample.materials[1], r.sharedMaterial);
        Assert.Same(sample.textures[1], r.sharedMaterial.GetTexture("_MatCap"));
        Assert.Same(sample.checker, r.sharedMaterial.GetTexture("_MainTex"));
    }

    // A finger down and up at a point given from the top-left, as GUI places its buttons.
    static void TapScreen(float x, float yFromTop)
    {
        // Touch positions count from the bottom of the screen, so the distance from the top is
        // flipped.
        Vector2 p = new Vector2(x, Screen.height - yFromTop);
        // Down, up, then no touch, each in its own frame, so the GUI sees a whole click and no
        // touch remains for later steps.
        Host.SetTouches(new Touch { phase = TouchPhase.Began, position = p });
        Host.Step();
        Host.SetTouches(new Touch { phase = TouchPhase.Ended, position = p });
        Host.Step();
        Host.SetTouches();
        Host.Step();
    }
}
