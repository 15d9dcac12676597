/*
 * Receives focus, press begin and end, and drag position for a button, plus its minimum drag
 * length.
 */
using UnityEngine;

public interface IButton
{
    void OnFocusOn(ButtonBase button);
    void OnFocusOff(ButtonBase button);
    void OnBegin(ButtonBase button);
    void OnEnded(ButtonBase button);
    void OnDrag(Vector3 position, ButtonBase button);
    float MinimumDragLength { get; }
}
