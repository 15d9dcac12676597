/*
 * Abstracts the host platform behind one interface covering initialization and sign-out,
 * authentication, achievements, stats, leaderboards, save-game paths, file I/O and URL opening.
 * Operations that finish later take an optional Action<bool> callback defaulting to null, so
 * callers may omit it. Status, AuthenticationInProgress and Authenticated expose state between
 * calls, and GameShutdown is an event subscribers can attach to.
 */
using System;

public interface IPlatform
{
    event GameShutdownEventHandler GameShutdown;

    GamePlatform HardwarePlatform { get; }
    bool IsPlatform(GamePlatform platform);
    PlatformStatus Status { get; }

    // Platform initialization, signing out
    void Initialize(Action<bool> initComplete = null);
    void SignOut();
    void Shutdown();

    // Authenthication stuff
    void Authenticate(Action<bool> authComplete = null);
    bool AuthenticationInProgress { get; }
    bool Authenticated { get; }

    // Achievements
    bool LocalUserStatsReceived { get; }
    void ReadAchievements(Action<bool> achieviementsRead = null);
    /// <summary>
    /// With every default left, SetAchievement(id) passes progress 100.0f, state true and force
    /// false.
    /// </summary>
    void SetAchievement(AchievementID achievement, float progress = 100.0f, Action<bool> achievementSendComplete = null, bool state = true, bool force = false);
    void ResetAchievements(Action<bool> resetComplete = null);
    PlatformAchievement GetAchievement(AchievementID achievement);
    void ResetAchievement(AchievementID achievement);
    IPlatformAchievement[] GetAchievements();
    int GetAchivementsCount();
    void UpdateAchievement(string id, bool state);
    void ResendAllAchievements();

    // Stats
    void ResetStat(StatType statID);
    /// <summary>
    /// SetStat and SetLongStat both take an int value, while the long getters below differ in
    /// return type.
    /// </summary>
    void SetStat(StatType statID, int value);
    void SetLongStat(StatType statID, int value);

    /// <summary>
    /// GetLocalStat and GetLocalLongStat return int, the global getters return long, and both
    /// ...Value variants return long.
    /// </summary>
    int GetLocalStat(StatType statID);
    int GetLocalLongStat(StatType statID);
    long GetGlobalStat(StatType statID);
    long GetGlobalLongStat(StatType statID);
    long GetLocalLongStatValue(StatType statID);
    long GetGlobalLongStatValue(StatType statID);

    void RequestLocalStats(Action<bool> statsRead = null);
    void RequestGlobalStats(Action<bool> statsRead = null);

    // Leaderboard
    void ReportScore(LeaderboardID leaderboardID, int score);
    IPlatformLeaderboard[] GetLeaderboards();

    // Save games
    string GetSaveGameFilePath(int slot, bool temp = false);
    string GetPrefsPath(bool temp = false);
    string[] GetSaveGamesFiles();

    // UI
    void ShowLeaderboards();
    void ShowAchievements();

    // File management
    bool IsFileExists(string filePath);
    /// <summary>
    /// The bool result reports success, and the bytes come back through the out parameter.
    /// </summary>
    bool ReadFile(string filePath, out byte[] data);
    bool WriteFile(string filePath, byte[] data);
    void DeleteFile(string filePath);
    void MoveFile(string srcFilePath, string dstFilePath);
    void CopyFile(string srcFilePath, string dstFilePath);
    
    // Other
    bool ShouldWriteTempFirst { get; }
    bool EnableTheadedSave { get; }
    MovieQuality MovieQuality { get; }
    /// <summary>
    /// parameters defaults to null, so a URL can be opened with no extra options.
    /// </summary>
    bool OpenURL(string url, OpenURLParameters parameters = null);

    int Language { get; }    
}
