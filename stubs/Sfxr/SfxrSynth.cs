// Stand-in for the usfxr sound synthesizer (SfxrSynth, SfxrParams): keeps the sound settings, plays nothing.
using System;
using System.Globalization;
using System.Linq;

public class SfxrParams
{
    public float[] values = new float[0];
    public float masterVolume = 0.5f;

    // An sfxr settings string: comma-separated numbers, the 24th being the master volume; false when it is too short.
    public bool SetSettingsString(string settings)
    {
        values = (settings ?? "").Split(',').Select(v => float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f).ToArray();
        if (values.Length < 24)
        {
            return false;
        }
        masterVolume = values[23];
        return true;
    }
}

public class SfxrSynth
{
    public SfxrParams parameters { get; set; } = new SfxrParams();
    public bool isCached { get; private set; }

    public void CacheSound(Action callback = null, bool isFromCache = false)
    {
        isCached = true;
        callback?.Invoke();
    }

    // There is no audio output here: the sound is kept, not heard.
    public void Play()
    {
    }
}
