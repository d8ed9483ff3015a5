/*
 * Tests that drive the app end to end through the hosted engine. Start writes a synthetic
 * microphone WAV, points MIC_WAV at it and boots a fresh app into the shared static field. Record
 * then taps through to a take, and each test steps the host while checking the screen state,
 * labels, the written talk.wav and the face animations against the microphone's loud and quiet
 * half seconds. The calls must run in order: Start, then Record, then MixDown or PlaySceneOne.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Make a video: pick a character, record a voice, pick a voice effect, pick and play a story scene.
public class VideoTests
{
    const int Rate = 8000;
    /// <summary>
    /// All tests share this field, so each one must call Start first to replace the previous app.
    /// </summary>
    static CsAppManager app;
    static CsRecordingManager Rec { get { return app.mainManager.recordingManager; } }
    static CsAppManager.State State { get { return app.GetState(); } }

    [Fact]
    public void RecordTwoSeconds_TalkWavHoldsTheTakeWithTheEffect_NoneKeepsTheMicrophoneSamples()
    {
        // The helper returns the samples it fed the microphone, so the take can be checked against
        // them sample by sample.
        short[] mic = Start();
        Record(0, 2f);
        Assert.Equal("00:02", Rec.timeLabel.text);
        // The first MixDown runs from the effect screen. The later ones start on the scene screen
        // the previous call left open, so MixDown taps Prev before picking.
        short[] robot = MixDown("robot"), helium = MixDown("helium"), take = MixDown("none");

        Assert.Equal(take.Length, robot.Length);
        Assert.Equal(take.Length, helium.Length);
        Assert.NotEqual(robot, helium);
        Assert.NotEqual(take, robot);
        Assert.NotEqual(take, helium);
        // Two seconds at 8000 Hz gives 16000 samples, and stopping may add up to 800 more (a tenth
        // of a second).
        Assert.InRange(take.Length, Rate * 2, Rate * 2 + Rate / 10);
        // With no effect the take must match the microphone from its first sample, within ±2, so
        // no offset or gain may creep in.
        for (int i = 0; i < take.Length; i++) Assert.InRange(take[i] - mic[i], -2, 2);
        Assert.Equal(take.Length, app.audio.clip.samples);
    }

    [Fact]
    public void EffectScreen_TalksTheTakeBackWithTheTalkFaceWhileLoud_RobotButtonSetsTheEnginesRobotEffect()
    {
        Start();
        Record(0, 2f);
        Assert.True(Host.RunUntil(() => State == CsAppManager.State.selectEffect, 5f));
        // While the take is loud the talk face plays through its frames, not held on its first.
        CsAnimatorManager am = app.GetAnimatorManager();
        // Only steps that show the talk face faces[10] while the played audio is above 0.3 are
        // counted. Moving counts those past sprite 0.
        int loud = 0, moving = 0;
        for (int i = 0; i < 60 * 2; i++)
        {
            Host.Step();
            if (am.face.Library != am.faces[10] || app.GetMicLevel(app.GetPos()) <= 0.3f) continue;
            loud++;
            if (am.face.GetComponent<tk2dSprite>().spriteId > 0) moving++;
        }
        Assert.True(loud > 20 && moving > loud / 2, loud + " loud frames, " + moving + " past the first frame");

        GameObject robot = app.uiVoiceEffect.Find("effectGrid/robot").gameObject;
        User.Tap(robot);

        Assert.Equal(RASBridge.kVoiceEffect.ROBOT, RASBridge.Effect);
        Assert.Equal(robot.transform, app.uiVoiceEffect.GetComponent<CsVoiceEffect>().selectLight.parent);
        Assert.True(app.IsPlaying());
    }

    [Fact]
    public void PickedScene_PlaysToItsEndWithTheVoiceAndTheTalkFaceWhileLoud()
    {
        // The take is card 0's two seconds, with the first scene playing.
        CsContiManager conti = PlaySceneOne(0);

        bool talked = false, ended = false;
        int loud = 0, talkFace = 0, moving = 0;
        for (int i = 0; i < 60 * 8; i++)
        {
            Host.Step();
            Animator a = conti.saveChar.GetComponent<Animator>();
            string ctl = a.runtimeAnimatorController.name;
            if (ctl == "Bori_talk1" && app.audio.isPlaying)
            {
                talked = true;
                if (app.GetMicLevel(app.GetAudioTime()) > 0.3f)
                {
                    loud++;
                    if (conti.charFace.Library == conti.talkFaces[1]) talkFace++;
                    if (conti.charFace.GetComponent<tk2dSprite>().spriteId > 0) moving++;     // played through, not held on its first frame
                }
            }
            // The last step spent on the end controller decides this value. The scene must have
            // talked and then let the audio finish.
            if (ctl == "Bori_end1") ended = talked && !app.audio.isPlaying;
        }
        Assert.Equal("Bori_scene1(Clone)", conti.saveChar.name);
        Assert.True(talked && ended);
        // The assertion allows up to three loud frames on a face other than the talk face, such as
        // the steps where the face switches.
        Assert.True(loud > 30 && talkFace >= loud - 3 && moving > loud / 2, loud + " loud frames, " + talkFace + " with the talk face, " + moving + " past its first frame");
        Assert.Equal(conti.endFaces[1], conti.charFace.Library);
    }

    [Fact]
    public void PickedScene_OfTheSdCharacter_PlaysItsTalkFaceOnThroughEachLoudStretch()
    {
        CsContiManager conti = PlaySceneOne(1, 3.5f);

        Assert.True(Host.RunUntil(() => conti.sdFace != null && conti.sdFace.GetClip() == conti.talkFacesSD[1].GetClip(), 5f), "talk face");
        Assert.Equal("Mongi_scene1(Clone)", conti.sdFace.transform.parent.name);
        Assert.Equal(WrapMode.Once, conti.sdFace.animation.wrapMode);
        // A start is the talk state turned on or set back; past its start, it goes on from a frame before.
        AnimationState talk = conti.sdFace.animation[conti.talkFacesSD[1].GetClip().name];
        bool wasOn = talk.enabled;
        float lastTime = talk.time;
        int loud = 0, pastStart = 0, quietStarts = 0;
        for (int i = 0; i < 60 * 5; i++)
        {
            Host.Step();
            // The talk state counts as started on a step where it has just turned on, or where its
            // time did not move forward from the step before (it was set back).
            bool started = talk.enabled && (!wasOn || talk.time <= lastTime);
            wasOn = talk.enabled;
            lastTime = talk.time;
            if (conti.saveChar.GetComponent<Animator>().runtimeAnimatorController.name != "Mongi_talk1" || !app.audio.isPlaying) continue;
            // Quiet steps are skipped after counting any start, so the talk face must never start
            // while the take is below 0.3.
            if (app.GetMicLevel(app.GetAudioTime()) <= 0.3f) { if (started) quietStarts++; continue; }
            loud++;
            if (talk.enabled && !started) pastStart++;
        }
        Assert.True(loud > 60 && pastStart > loud / 2 && quietStarts == 0, loud + " loud frames, " + pastStart + " past its start, " + quietStarts + " starts when quiet");
    }

    // The card's take of these seconds, the scene screen and its first scene picked; the scene player.
    CsContiManager PlaySceneOne(int card, float seconds = 2f)
    {
        // The seconds default to 2; the SD test passes 3.5 so more loud half seconds fall inside
        // the talk.
        Start();
        Record(card, seconds);
        Assert.True(Host.RunUntil(() => State == CsAppManager.State.selectEffect, 5f));
        App.NextToSceneScreen(app);
        User.Tap(app.animationSelect.animationGrid.Find("anim_1").gameObject);
        return app.GetContiManager();
    }

    [Fact]
    public void Recording_StopsByItselfAt30Seconds()
    {
        Start();
        // Passing zero seconds leaves recording running with no stop tap, so only the app's own
        // limit can end it.
        Record(0, 0f);
        Assert.True(Host.RunUntil(() => State != CsAppManager.State.recording, 35f));
        Assert.True(Host.RunUntil(() => State == CsAppManager.State.selectEffect, 5f));

        Assert.False(app.IsRecording());
        Assert.Equal("00:30", Rec.timeLabel.text);
        // The take may run up to 0.2 seconds past the 30-second limit before it stops.
        Assert.InRange(app.GetContiManager().recordedTime, 30f, 30.2f);
    }

    [Fact]
    public void PrevWhileRecording_CancelsTheTake()
    {
        Start();
        Record(0, 1f);
        User.Tap(app.btnManager.btnPrev);
        // After Prev the app must return to the main screen with the timer back at 00:00 and the
        // record button showing again.
        Assert.True(Host.RunUntil(() => State == CsAppManager.State.main, 5f));

        Assert.False(app.IsRecording());
        Assert.Equal("00:00", Rec.timeLabel.text);
        Assert.True(Rec.recordBtn.activeSelf);
        Assert.True(app.mainManager.gameObject.activeSelf);
    }

    [Fact]
    public void ChangeCharacter_CancelledWithTheBackHandle_ThenAgain_ShowsTheOtherCharacter_TwiceInARow()
    {
        Start();
        Record(0, 2f);
        Assert.True(Host.RunUntil(() => State == CsAppManager.State.selectEffect, 5f));
        App.NextToSceneScreen(app);
        CsMain main = app.mainManager;
        // The loop takes other = 1 and then 0. Each round cancels the shelf once with Back, then
        // reopens it and picks, so a cancel must not break the next pick.
        for (int other = 1; other >= 0; other--)   // to the other character and back
        {
            User.Tap(main.nameBox.gameObject);
            Assert.True(Host.RunUntil(() => State == CsAppManager.State.changeCharacter, 5f), "shelf down");
            User.Tap(main.btnBack);
            Assert.True(Host.RunUntil(() => State == CsAppManager.State.selectAnimation, 5f), "cancelled");
            User.Tap(main.nameBox.gameObject);
            Assert.True(Host.RunUntil(() => State == CsAppManager.State.changeCharacter, 5f), "shelf down again");
            User.Tap(main.mainGridList[other]);
            Assert.True(Host.RunUntil(() => State == CsAppManager.State.selectAnimation, 10f), "picked");
            Assert.Equal(other, app.GetCurrentCharacter());
            // Instantiate names the copy after its source plus "(Clone)", so this checks the dummy
            // was made from the picked character's entry.
            Assert.Equal(main.GetCharacterManager().GetList(other).GetName() + "(Clone)", main.GetdummyCharacter().name);
        }
    }

    // A device that has done the tutorial, with a microphone that alternates half seconds loud and quiet.
    static short[] Start()
    {
        App.NewDevice(true);
        // The buffer holds forty seconds, more than the 30-second recording limit, so the
        // microphone never runs out.
        short[] s = new short[Rate * 40];
        // Samples alternate every 4000 (half a second): i = 0 to 3999 gives 0, which is loud, and
        // i = 4000 to 7999 gives 1, which is quiet. A loud sample is a 26000-amplitude sine; a
        // quiet one is a constant 300.
        for (int i = 0; i < s.Length; i++) s[i] = (short)(i / (Rate / 2) % 2 == 0 ? 26000 * Math.Sin(i * 0.3) : 300);
        string wav = Path.Combine(Path.GetTempPath(), "mic" + Guid.NewGuid().ToString("N") + ".wav");
        using (var w = new BinaryWriter(File.Create(wav)))
        {
            // The file gets a 44-byte PCM WAV header: the RIFF chunk size is 36 plus the data
            // bytes, and a 16-byte fmt chunk declares format 1, mono, Rate Hz, a byte rate of
            // Rate*2, block align 2 and 16 bits.
            w.Write(0x46464952); w.Write(36 + s.Length * 2); w.Write(0x45564157);
            w.Write(0x20746d66); w.Write(16); w.Write((short)1); w.Write((short)1);
            w.Write(Rate); w.Write(Rate * 2); w.Write((short)2); w.Write((short)16);
            w.Write(0x61746164); w.Write(s.Length * 2);
            foreach (short v in s) w.Write(v);
        }
        // The variable must be set before App.Start so that the new app reads this file as its
        // microphone.
        Environment.SetEnvironmentVariable("MIC_WAV", wav);
        app = App.Start();
        return s;
    }

    // Picks the card, taps record, lets it count down, records for the given seconds and taps stop.
    static void Record(int card, float seconds)
    {
        // The card taps index into mainGridList, so card must be a valid index for it.
        User.Tap(app.mainManager.mainGridList[card]);
        Assert.True(Host.RunUntil(() => State == CsAppManager.State.recordSetting, 10f));
        Host.Run(1f);
        User.Tap(Rec.recordBtn);
        Assert.True(Host.RunUntil(() => State == CsAppManager.State.recording, 10f));
        Assert.True(app.IsRecording());
        // With zero or fewer seconds the helper returns while recording is still on and the stop
        // tap is never sent.
        if (seconds <= 0f) return;
        Host.Run(seconds);
        User.Tap(Rec.recordBtn);
    }

    // Back from the scene screen if there, the effect, Next to the scene screen, and the talk.wav written.
    static short[] MixDown(string effect)
    {
        if (State == CsAppManager.State.selectAnimation) User.Tap(app.btnManager.btnPrev);
        App.PickEffect(app, effect);
        App.NextToSceneScreen(app);
        return ReadWav(App.DataPath + "/talk.wav");
    }

    static short[] ReadWav(string path)
    {
        byte[] b = File.ReadAllBytes(path);
        // The reader takes the data size from byte 40 and samples from byte 44, which holds only
        // when the data chunk directly follows a 16-byte fmt chunk. For example, 32000 data bytes
        // give 16000 samples.
        short[] s = new short[BitConverter.ToInt32(b, 40) / 2];
        for (int i = 0; i < s.Length; i++) s[i] = BitConverter.ToInt16(b, 44 + i * 2);
        return s;
    }
}
