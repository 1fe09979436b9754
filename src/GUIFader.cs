/*
 * Runs a timed screen fade together with a volume ramp. start_fade records the fade type and start
 * time and applies the first frame. The caller then polls is_complete, which advances progress and
 * reports the finished fade type exactly once. do_fade_effect draws the tinted fade texture over
 * the whole screen. Progress uses Time.realtimeSinceStartup, so it keeps advancing when
 * Time.timeScale is zero.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIFader
{
    private Action on_complete;

    private GUIHelper gui_helper;

    private FadeType fade_state;

    private float fade_start;

    private AudioSource fade_sound;

    private float from_vol;

    private float to_vol;

    private bool hold_final;

    private float fade_time;

    public GUIFader(GUIHelper helper, float duration)
    {
        this.fade_state = FadeType.None;
        this.gui_helper = helper;
        this.fade_time = duration;
    }

    public virtual void start_fade(FadeType type, Action callback, AudioSource sound, float from_volume, float to_volume, bool hold_final_frame)
    {
        this.fade_state = type;
        this.fade_start = Time.realtimeSinceStartup;
        this.on_complete = callback;
        // A null or destroyed source keeps any earlier fade_sound, so the ramp goes to that old
        // source instead of AudioListener.volume.
        if (sound)
        {
            this.fade_sound = sound;
        }
        this.from_vol = from_volume;
        this.to_vol = to_volume;
        this.hold_final = hold_final_frame;
        // Applies the starting alpha and volume at once, so the overlay never shows a stale value
        // before the first poll.
        this.fade_fx(0);
    }

    public virtual bool is_fading()
    {
        return this.fade_state != FadeType.None;
    }

    public virtual FadeType is_complete()
    {
        FadeType finished_fade = FadeType.None;
        if (this.is_fading())
        {
            // Elapsed fraction of fade_time, clamped to 0..1; e.g. 0.5 s into a 2 s fade gives
            // 0.25.
            float fade_val = Mathf.Clamp((Time.realtimeSinceStartup - this.fade_start) / this.fade_time, 0f, 1f);
            this.fade_fx(fade_val);
            // The clamp returns exactly 1 once fade_time has passed. State is cleared before the
            // callback, so a start_fade made inside the callback is not overwritten.
            if (fade_val == 1f)
            {
                finished_fade = this.fade_state;
                this.fade_state = FadeType.None;
                if (this.on_complete != null)
                {
                    this.on_complete();
                }
            }
        }
        return finished_fade;
    }

    public virtual void do_fade_effect()
    {
        // hold_final keeps the overlay drawn at its last alpha after the fade has ended.
        if (this.is_fading() || this.hold_final)
        {
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), this.gui_helper.fade_texture);
        }
    }

    private void fade_fx(float fade_value)
    {
        // FadeOut ramps alpha from 0 to 1, and any other type ramps it from 1 to 0.
        int start_val = this.fade_state == FadeType.FadeOut ? 0 : 1;
        int end_val = this.fade_state == FadeType.FadeOut ? 1 : 0;
        float alpha = start_val + (end_val - start_val) * fade_value;
        if (this.gui_helper.is_initialized)
        {
            this.gui_helper.set_color(this.gui_helper.fade_texture, new Color(0f, 0f, 0f, alpha));
        }
        if (this.fade_sound == null)
        {
            // With no sound, the global listener volume ramps instead; e.g. from 1 to 0 at
            // fade_value 0.25 gives 0.75.
            AudioListener.volume = this.from_vol + (this.to_vol - this.from_vol) * fade_value;
        }
        else
        {
            this.fade_sound.volume = this.from_vol + (this.to_vol - this.from_vol) * fade_value;
        }
    }
}
