/// <summary>
/// Input source kinds, with None at 0 meaning no input source.
/// </summary>
public enum InputType {
    None,
    Mouse,
    Touch,
    TouchScript,
    TouchMouse
}
