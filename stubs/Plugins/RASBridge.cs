// Stands in for RASBridge, the native audio engine: records the microphone (the WAV named by MIC_WAV), applies the voice
// effect to the take (NWaves' pitch shift, echo and robot effects), plays it back and mixes it down to WAV.
using System;
using System.IO;
using NWaves.Effects;
using NWaves.Filters.Base;
using NWaves.Signals;
using UnityEngine;

public class RASBridge
{
	public enum kVoiceEffect { NONE, MOSQUITLO, BEAR, CAVE, ROBOT, DEVIL, HELIUM, ECHO }

	const int WindowMs = 50;

	// The effect last set; the voice is the take with it applied.
	public static kVoiceEffect Effect { get; private set; }

	static float[] mic, take, voice;
	static int micRate, takeRate = 44100, musicMs, pos;
	static bool recording, playing;
	static float startTime, volume = 1f;
	static int startPos;

	static RASBridge() { Host.Resetting += Clear; }

	static void Clear()
	{
		Effect = kVoiceEffect.NONE;
		volume = 1f;
		mic = take = voice = null;
		takeRate = 44100;
		musicMs = pos = startPos = 0;
		recording = playing = false;
	}

	public void create() {}
	public void startEngine() {}
	public void stopEngine() { stopPlayback(); }

	// The mixer levels do not change the take.
	public void setMRVol(float v) {}
	public void setMyVocalVol(float v) {}
	public void setGuideVol(float v) {}
	public void setEchoVol(float v) {}
	public void setVolume(float v) { volume = v; }
	public float getVolume() { return volume; }
	public void setVoiceEffect(kVoiceEffect e) { Effect = e; ApplyEffect(); }

	public void loadEmptyMusic(int seconds) { musicMs = seconds * 1000; }
	public void loadMusic(string path)
	{
		float[] s = Wav.Read(path, out int rate);
		musicMs = s == null ? 0 : (int)(s.LongLength * 1000 / rate);
	}
	public void unloadMusic() { musicMs = 0; }

	public bool loadRecord(string path)
	{
		float[] s = Wav.Read(path, out int rate);
		if (s == null) return false;
		take = s;
		takeRate = rate;
		ApplyEffect();
		pos = 0;
		return true;
	}

	public bool mixdown2WAV(string path)
	{
		if (voice == null) return false;
		Wav.Write(path, voice, takeRate);
		return true;
	}

	public void startRecord()
	{
		stopPlayback();
		string file = Environment.GetEnvironmentVariable("MIC_WAV");
		mic = string.IsNullOrEmpty(file) ? null : Wav.Read(file, out micRate);
		if (mic == null) micRate = 44100;
		recording = true;
		startTime = Time.time;
		startPos = 0;
	}

	public void startPlayback()
	{
		Tick();
		if (recording) return;
		playing = true;
		startTime = Time.time;
		startPos = pos;
		Tick();
	}

	// Ends a recording (keeping the take) or a playback.
	public void stopPlayback()
	{
		Tick();
		if (recording) EndRecording();
		playing = false;
	}

	// The take is the microphone's samples up to the position reached.
	static void EndRecording()
	{
		int n = (int)((long)pos * micRate / 1000);
		take = new float[n];
		if (mic != null) Array.Copy(mic, take, Math.Min(n, mic.Length));
		takeRate = micRate;
		ApplyEffect();
		recording = false;
	}

	// The voice: the take with the effect applied by NWaves at the take's rate and length; NONE keeps the take.
	static void ApplyEffect()
	{
		IFilter fx;
		switch (Effect)
		{
			case kVoiceEffect.MOSQUITLO: fx = new PitchShiftEffect(2.0); break;
			case kVoiceEffect.HELIUM: fx = new PitchShiftEffect(1.5); break;
			case kVoiceEffect.BEAR: fx = new PitchShiftEffect(0.75); break;
			case kVoiceEffect.DEVIL: fx = new PitchShiftEffect(0.5); break;
			case kVoiceEffect.ECHO: fx = new EchoEffect(takeRate, 0.2f, 0.4f); break;
			case kVoiceEffect.CAVE: fx = new EchoEffect(takeRate, 0.5f, 0.7f); break;
			case kVoiceEffect.ROBOT: fx = new RobotEffect(takeRate / 100, 1024); break;
			default: voice = take; return;
		}
		voice = take == null ? null : fx.ApplyTo(new DiscreteSignal(takeRate, take)).Samples;
	}

	public bool isRecording() { Tick(); return recording; }
	public bool isPlaying() { Tick(); return playing; }

	public void setPos(int ms)
	{
		Tick();
		if (recording) return;
		pos = ms;
		startPos = ms;
		startTime = Time.time;
	}

	public int getPos() { Tick(); return pos; }
	public int getLen() { return musicMs; }

	public float getInLevel()
	{
		Tick();
		return recording ? Peak(mic, micRate, pos) : 0f;
	}

	public float getRecordedLevel(int ms) { return Peak(voice, takeRate, ms); }

	static int TakeMs { get { return take == null ? 0 : (int)(take.LongLength * 1000 / takeRate); } }

	// Moves the position with time; a recording stops at the music's end, a playback at the take's end.
	static void Tick()
	{
		if (!recording && !playing) return;
		pos = startPos + (int)Math.Round((Time.time - startTime) * 1000.0);
		int end = recording ? musicMs : TakeMs;
		if (recording && end <= 0) return;
		if (pos < end) return;
		pos = end;
		if (recording) EndRecording();
		playing = false;
	}

	// Peak of the samples in the window that ends at ms, 0..1.
	static float Peak(float[] s, int rate, int ms)
	{
		if (s == null || ms <= 0) return 0f;
		long end = Math.Min((long)ms * rate / 1000, s.LongLength);
		long begin = Math.Max(0, end - (long)WindowMs * rate / 1000);
		float p = 0f;
		for (long i = begin; i < end; i++) p = Math.Max(p, Math.Abs(s[i]));
		return Math.Min(p, 1f);
	}
}

// Reads PCM (8/16/24/32-bit) or float WAV files as mono samples and writes 16-bit mono PCM.
static class Wav
{
	public static float[] Read(string path, out int rate)
	{
		rate = 44100;
		if (!File.Exists(path)) return null;
		byte[] b = File.ReadAllBytes(path);
		if (b.Length < 12 || BitConverter.ToInt32(b, 0) != 0x46464952 || BitConverter.ToInt32(b, 8) != 0x45564157) return null;
		int format = 1, channels = 1, bits = 16, p = 12;
		while (p + 8 <= b.Length)
		{
			int id = BitConverter.ToInt32(b, p), size = BitConverter.ToInt32(b, p + 4);
			p += 8;
			if (id == 0x20746d66)
			{
				format = BitConverter.ToInt16(b, p);
				channels = BitConverter.ToInt16(b, p + 2);
				rate = BitConverter.ToInt32(b, p + 4);
				bits = BitConverter.ToInt16(b, p + 14);
				if (format == -2 && size >= 26) format = BitConverter.ToInt16(b, p + 24);
			}
			else if (id == 0x61746164)
			{
				int bytes = bits / 8, frame = bytes * channels;
				int n = Math.Min(size, b.Length - p) / frame;
				float[] s = new float[n];
				for (int i = 0; i < n; i++)
				{
					float sum = 0f;
					for (int c = 0; c < channels; c++) sum += Sample(b, p + i * frame + c * bytes, bits, format == 3);
					s[i] = sum / channels;
				}
				return s;
			}
			p += size + (size & 1);
		}
		return null;
	}

	static float Sample(byte[] b, int i, int bits, bool isFloat)
	{
		if (isFloat) return bits == 64 ? (float)BitConverter.ToDouble(b, i) : BitConverter.ToSingle(b, i);
		switch (bits)
		{
			case 8: return (b[i] - 128) / 128f;
			case 16: return BitConverter.ToInt16(b, i) / 32768f;
			case 24: return ((b[i] << 8 | b[i + 1] << 16 | b[i + 2] << 24) >> 8) / 8388608f;
			default: return BitConverter.ToInt32(b, i) / 2147483648f;
		}
	}

	public static void Write(string path, float[] s, int rate)
	{
		using (var w = new BinaryWriter(File.Create(path)))
		{
			w.Write(0x46464952); w.Write(36 + s.Length * 2); w.Write(0x45564157);
			w.Write(0x20746d66); w.Write(16); w.Write((short)1); w.Write((short)1);
			w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
			w.Write(0x61746164); w.Write(s.Length * 2);
			foreach (float f in s) w.Write((short)Math.Round(Math.Clamp(f, -1f, 1f) * 32767f));
		}
	}
}
