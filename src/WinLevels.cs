using UnityEngine;

/// <summary>
/// Win condition for the level-select scene: it has no ambient sound and no fades, and exits
/// straight away.
/// </summary>
[System.SerializableAttribute()]
public class WinLevels : WinCondition {
	
	protected override void enable_ambient_sound (bool enable) {
	}
	
	// GUIFader is an abomination and I feel bad about doing this, but...
	protected override void fade_in() {}
	protected override void fade_out_and_exit() { base.exit(); }
	protected override void do_fade_effect() {}
	protected override void update_fader() {}
}
