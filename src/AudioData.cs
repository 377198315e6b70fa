/*
 * Holds the game's sound-effect clips as a Unity ScriptableObject asset and finds them by short
 * lowercase string keys. OnEnable builds a dictionary from each key to the clip field set in the
 * inspector, and GetEffectClip reads from that dictionary, so lookups work only after OnEnable has
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioData : ScriptableObject {
    public AudioClip None;
    // UI
    public AudioClip UI_TAP;

    public AudioClip PLAY;
    public AudioClip GAME_OVER;

    // Piece
    public AudioClip BLOCK_HIT_1;
    public AudioClip BLOCK_HIT_2;
    public AudioClip BLOCK_HIT_3;

    public AudioClip LINE_PASSED_1;
    public AudioClip LINE_PASSED_2;
    public AudioClip LINE_PASSED_3;

    public AudioClip INPUT_SUCCESS_1;
    public AudioClip INPUT_SUCCESS_2;
    public AudioClip INPUT_SUCCESS_3;
    public AudioClip INPUT_SUCCESS_4;
    public AudioClip INPUT_SUCCESS_5;

    public AudioClip INPUT_TAP;

    public AudioClip POWERUP_FREEZE;
    public AudioClip POWERUP_HAMMER;
    public AudioClip POWERUP_SPIN_WIN;
    public AudioClip POWERUP_SPIN_LOST;

    public AudioClip POWERUP_SPIN;

    public AudioClip POWERUP_ADDED;

    public AudioClip POP_BUBBLE;

    /// <summary>
    /// Filled in OnEnable from the clip fields' values at that moment; a field reassigned later is
    /// not seen here until OnEnable runs again.
    /// </summary>
    private Dictionary<string, AudioClip> effectToClipMap;

    void OnEnable() {
        // The "none" key maps to null, so asking for it returns null instead of throwing.
        effectToClipMap = new Dictionary<string, AudioClip>() {
            {"none", null },

            {"uitap", UI_TAP},

            {"play", PLAY},
            {"gameover", GAME_OVER},

            {"blockhit1", BLOCK_HIT_1},
            {"blockhit2", BLOCK_HIT_2},
            {"blockhit3", BLOCK_HIT_3},

            {"linepassed1", LINE_PASSED_1 },
            {"linepassed2", LINE_PASSED_2 },
            {"linepassed3", LINE_PASSED_3 },

            {"inputsuccess1", INPUT_SUCCESS_1 },
            {"inputsuccess2", INPUT_SUCCESS_2 },
            {"inputsuccess3", INPUT_SUCCESS_3 },
            {"inputsuccess4", INPUT_SUCCESS_4 },
            {"inputsuccess5", INPUT_SUCCESS_5 },

            {"inputtap", INPUT_TAP},

            {"powerupfreeze", POWERUP_FREEZE},
            {"poweruphammer", POWERUP_HAMMER},
            {"powerupspinwin", POWERUP_SPIN_WIN},
            {"powerupspinlost", POWERUP_SPIN_LOST},
            {"powerupspin", POWERUP_SPIN},

            {"powerupadded", POWERUP_ADDED},

            {"popbubble", POP_BUBBLE }
        };
    }

    /// <summary>
    /// Uses the dictionary indexer, so an unknown key throws KeyNotFoundException and a null key
    /// throws ArgumentNullException; keys are case-sensitive, so "UITap" fails where "uitap" works.
    /// </summary>
    public AudioClip GetEffectClip(string effect) {
        return effectToClipMap[effect];
    }
}
