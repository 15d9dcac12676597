/*
 * Bit flags for platforms, where composite values OR a storefront bit onto a base platform.
 */
using System;

[Flags]
public enum GamePlatform
{
    None = 0,
    Standalone = 1,
    /// <summary>
    /// PC, Mac and Linux each include Standalone's bit 1: 3 = 1|2, 5 = 1|4, 9 = 1|8.
    /// </summary>
    PC = 3,
    Mac = 5,
    Linux = 9,
    Android = 16,
    IOS = 32,
    Blackberry = 64,
    WP8 = 128,
    Windows8 = 256,
    Steam = 512,
    MacAppStore = 1024,
    Amazon = 2048,
    WiiU = 4096,
    Windows8Universal = 8192,
    /// <summary>
    /// Steam variants add 512 to a base, so SteamPC 515 = 512 + 3; AndroidAmazon 2064 = 2048 + 16.
    /// </summary>
    SteamPC = 515,
    SteamMac = 517,
    SteamLinux = 521,
    AndroidAmazon = 2064,
    AppleMacAppStore = 1029
}
