/*
 * Two combinable preference bits; with both set the value is 3.
 */
using System;

[Flags]
public enum PlayerPrefsFlags
{
    LanguageForced = 1 << 0,
    AudioEnabled = 1 << 1
}
