/*
 * Input phases: press began or ended, and two pairs of focus changes.
 */
using UnityEngine;

public enum InputPhase {
    InputBegan,
    InputEnded,
    InputFocusOn,
    InputFocusOff,
    FocusOn,
    FocusOff
}
