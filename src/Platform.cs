using System;
using System.IO;
using UnityEngine;


using Debug = UnityEngine.Debug;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using System.Collections.Generic;
#if UNITY_IPHONE
#endif

public class OpenURLParameters
{
}

public class OpenAppIDParameteres : OpenURLParameters
{
	public uint appID;

	public OpenAppIDParameteres(uint appID)
	{
		this.appID = appID;
	}
}

public class Platform : MonoBehaviour
{
	public event GameShutdownEventHandler GameShutdown;

    public PlatformAchievement GetAchievement(AchievementID achievement)
	{
		return achievements[(int)achievement];
	}
	
	public void ResetAchievement(AchievementID achievement)
	{
		_localAchievements[(int)achievement] = AchFlags.None;
		achievements[(int)achievement].achieved = false;
		Social.Active.ReportProgress(achievements[(int)achievement].id, 0, null);
	}
	
	public void ResetStat( StatType statID )
	{
	}
	
	public void SetStat( StatType statID, int value )
	{
	}
	
	public void SetLongStat( StatType statID, int value )
	{
	}
	
	public int GetLocalStat( StatType statID )
	{
		return 0 ;
	}
	
	public int GetLocalLongStat( StatType statID )
	{
		return 0 ;
	}
	public long GetGlobalStat( StatType statID )
	{
		return 0;
	}
	
	public long GetGlobalLongStat( StatType statID )
	{
		return 0 ;
	}
	
	public long GetLocalLongStatValue( StatType statID )
	{
		return 0 ;
	}
	
	public long GetGlobalLongStatValue( StatType statID )
	{
		return 0 ;
	}
	
	public void RequestLocalStats( System.Action<bool> statsRead = null)
	{
		if( statsRead != null )
			statsRead(false) ;
	}
	
	public void RequestGlobalStats( System.Action<bool> statsRead = null)
	{
		if( statsRead != null )
			statsRead(false) ;
	}
	
	public bool LocalUserStatsReceived
	{
		get
		{
			return true ;
		}
	}
	
	#region IPlatform implementation

	public bool IsAvailable
	{
		get
		{
			return true;
		}
	}

  public void Initialize( System.Action<bool> initComplete )
	{
		achievements = new PlatformAchievement[(int)AchievementID.Last];
		
        for (int i = 0; i < (int)AchievementID.Last; i++)
		{
            achievements[i] = new PlatformAchievement((AchievementID)i, gameCenterAchievmentsIds[i]);
		}
		
		leaderboards = new PlatformLeaderboard[(int)LeaderboardID.Last];
		for (int i = 0; i < (int)LeaderboardID.Last; i++)
		{
			leaderboards[i] = new PlatformLeaderboard((LeaderboardID)i, leaderBoardsIds[i]);
		}
		
		_status = PlatformStatus.Initalized;

		GooglePlayGames.PlayGamesPlatform.Activate();
		this._androidPlatform = GooglePlayGames.PlayGamesPlatform.Instance;

		if(initComplete != null)
			initComplete(true);
	}

	public void Shutdown()
	{
		_status = PlatformStatus.NotInitialized;
		
		achievements = new PlatformAchievement[0];
		leaderboards = new PlatformLeaderboard[0];
		
		if(!_shutdownsend)
		{
            _shutdownsend = true;
			try
			{
				if (GameShutdown != null)
					GameShutdown ();
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);	
			}
		}
	}


	private bool _shutdownsend;

    #region Authentication
	private Action<bool> authCompleteCallback;
	public void Authenticate(Action<bool> authComplete)
	{
		if(_authInProgress)
		{
			if(Debugger.Platform) Debug.Log("Auth in progress");
			if(authComplete!=null) authComplete(false);
			return;
		}
		authCompleteCallback = authComplete;
		_authInProgress = true;
		if(Social.localUser == null || !Social.localUser.authenticated)
		{
			_authInProgress = true;
			Social.localUser.Authenticate(AuthenticateCallback);
		}
		else
		{
			_authInProgress = false;
			if(authComplete!=null) authComplete(true);
			LoadAllAchievements();
		}
	}
	
	public void AuthenticateCallback(bool status)
	{
		if(Debugger.Platform) Debug.Log("Authenticated: " + status);
		_authInProgress = false;
		if(authCompleteCallback!=null) authCompleteCallback(status);
		if(status) LoadAllAchievements();
	}
	
	private void LoadAllAchievements()
	{
		Social.Active.LoadAchievements(onAchievementsLoaded);
	}
	
	private void onAchievementsLoaded(IAchievement[] achs)
	{
		if (achs == null || achs.Length == 0) 
		{
			if(Debugger.Platform) Debug.Log("No achievments retrieved");
			return;
		}
		foreach (IAchievement ach in achs) 
		{
			if(Debugger.Platform) Debug.Log(string.Format("Achievment {0} is completed: {1}",ach.id,ach.completed));
			int id = GetAchievementId(ach.id);
			if (id >= 0) 
			{
				achievements[id].achieved = ach.completed;
			}
		}
		
	}
	
	private int GetAchievementId(string id)
	{
        for (int i=0; i < gameCenterAchievmentsIds.Length; ++i)
		{
            if (gameCenterAchievmentsIds[i] == id)
				return i;
		}
		return -1;
	}
	
	public void ReadAchievements(Action<bool> achievementsRead)
	{

		if(achievementsRead != null)
			achievementsRead(true);
	}
	
	public void UpdateAchievement(string id, bool state)
	{
		int ind = GetAchievementId(id);
		if (ind >= 0) {
			if(Debugger.Platform) Debug.Log(string.Format("Achievement {0} set to {1}",id,state));
			achievements[ind].achieved = state;
		} else {
			if(Debugger.Platform) Debug.Log(string.Format("Achievement {0} set to {1}",id,state));
		}
	}

	public void ResendAllAchievements()
	{
		if(! this.Authenticated) return;
		try
		{
			for(int i = 0 ; i < achievements.Length ; i++)
			{
				if(achievements[i].achieved)
					SetAchievement ((AchievementID)i,100.0f,null,true,true);
			}
		}
		catch(Exception e)
		{
			if(Debugger.Exception) Debug.LogException(e);
		}
	}

	public void SetAchievement(AchievementID achievement, float progress = 100, Action<bool> achievementSendComplete = null, bool state = true, bool force = false)
	{
		if(achievements == null || (int)achievement >= achievements.Length)
		{
			if(achievementSendComplete != null) achievementSendComplete(false);
			return;
		}
		
		if(!force && achievements[(int)achievement].achieved == state) return;
		
		if(Debugger.Platform) Debug.Log(string.Format("MAC::Achievement \"{0}\" to {1}",achievement,state));
		achievements[(int)achievement].achieved = state;
		bool reported = false;
		if(state)
		{
			Social.ReportProgress(achievements[(int)achievement].id, progress, achievementSendComplete);
			reported = true;
		}
		
		if(!reported && Debugger.Platform) Debug.LogWarning("Set achievement failed");
		if(!reported && achievementSendComplete != null) achievementSendComplete(false);
	}
	
	public void ResetAchievements(System.Action<bool> resetComplete)
	{
        for (int i = 0; i < (int)AchievementID.Last; i++)
		{
            achievements[i] = new PlatformAchievement((AchievementID)i, gameCenterAchievmentsIds[i]);
		}
		
		if(resetComplete != null)
			resetComplete(true);
	}
	
	public IPlatformAchievement[] GetAchievements()
	{
		return achievements;
	}
	
	public int GetAchivementsCount()
	{
		return achievements.Length;
	}


    #endregion
    #region File IO
    public string GetSaveGameFilePath(int slot, bool temp = false)
	{
		return string.Format(temp ? SlotTempPathTemplate : SlotPathTemplate, slot);
	}

	public bool IsFileExists(string fileName)
	{
		bool exists = false;
		try 
		{
			exists = File.Exists(fileName);
		}
		catch(Exception e)
		{
			Debug.LogException(e);
		}
		
		return exists;
	}

	public bool ReadFile(string fileName, out byte[] data)
	{
		data = null;
		bool readed = false;
		try 
		{
			data = File.ReadAllBytes(fileName);
			readed = true;
		}
		catch(Exception e)
		{
			Debug.LogException(e);
		}

		return readed;
	}
	
	public bool WriteFile(string fileName, byte[] data)
	{
		bool writed = false;
		try
		{
			File.WriteAllBytes(fileName, data);
			writed = true;
		}
		catch(Exception e)
		{
			Debug.LogException(e);
		}
		
		return writed;
	}
	
	
	public bool OpenURL(string url)
    {
        Application.OpenURL(url);
		return true;
    }
	
	public void DeleteFile(string filePath)
	{
		try 
		{
			File.Delete(filePath);
		}
		catch(Exception e)
		{
			Debug.LogException(e);
		}
	}
	public void MoveFile(string srcFilePath, string dstFilePath)
	{
		try 
		{
			File.Move(srcFilePath, dstFilePath);
		}
		catch(Exception e)
		{
			Debug.LogException(e);
		}
	}
	
	
	
	public bool ShouldWriteTempFirst
	{
		get
		{
			return true;	
		}
	}
	
	public string[] GetSaveGamesFiles()
	{
		List<string> resFiles = new List<string>();
		
		return resFiles.ToArray();
	}
	
	public PlatformStatus Status
	{
		get
		{
			return _status;
		}
	}
	
	public GamePlatform HardwarePlatform
	{
		get
		{
			return GamePlatform.Android;
		}
	}
	
	public bool IsPlatform (GamePlatform platform)
	{
		return (HardwarePlatform & platform) != GamePlatform.None;
	}
	
	public bool EnableTheadedSave
	{
		get
		{	
			return true;
		}
	}
	
	public MovieQuality MovieQuality
	{
		get
		{
			if(QualitySettings.GetQualityLevel() == (int)GraphicQuality.High)
				return MovieQuality.High;
			return MovieQuality.Low  ;
		}
	}

	public void CopyFile(string srcFilePath, string dstFilePath)
	{
		try 
		{
			if(File.Exists(dstFilePath)) 
				File.Delete(dstFilePath);
			File.Copy(srcFilePath, dstFilePath);
		} 
		catch(Exception e) 
		{
			Debug.LogException(e);
		}
	}
	#endregion

	public int Language
	{
		get
		{
			return GetLanguage();
		}
	}
	

	
	public int GetLanguage()
	{
		switch (Application.systemLanguage) 
		{	
		case SystemLanguage.German:
			return (int)GameLang.DE;
		case SystemLanguage.French:
			return (int)GameLang.FR;
		case SystemLanguage.Spanish:
			return (int)GameLang.ES;
		case SystemLanguage.Polish:
			return (int)GameLang.PL;
		default:
			//default EN
			return (int)GameLang.GB;
		}
	}
	public void ReportScore(LeaderboardID leaderboardID , int score )
	{
		if(leaderboards == null || (int)leaderboardID >= leaderboards.Length)
		{
			return;
		}

		if(Debugger.Platform) Debug.Log(string.Format("ReportScore, leaderboard {0}, score {1}",leaderboardID,score));
		if(_authInProgress)
		{
			if(Debugger.Platform) Debug.Log("Auth in progress");
			return;
		}
		if (Social.localUser != null && Social.localUser.authenticated)
		{
			Social.ReportScore(score, leaderboards [(int)leaderboardID].id, (bool state) => {
						Debug.Log ("Score reported status: " + state);
			});
		}
	}
	
	public IPlatformLeaderboard[] GetLeaderboards()
	{
		return leaderboards;
	}
	
	public bool AuthenticationInProgress {
		get {
			return this._authInProgress;
		}
	}
	
	public bool Authenticated
	{
		get {
			return Social.localUser.authenticated;
		}
	}
	
	#endregion

	public string GetPrefsPath( bool temp = false )
	{
		return temp ? ProfileTempPath : ProfileSavePath ;
	}
	public void AuthenticateOnLeaderBoardsCallback( bool status)
	{
		if(Debugger.Platform) Debug.Log("Authenticated: " + status);
		_authInProgress = false;
		if(status) Social.ShowLeaderboardUI();
		if(status) LoadAllAchievements();
	}
	public void AuthenticateOnAchievementsCallback( bool status)
	{
		if(Debugger.Platform) Debug.Log("AuthenticateOnAchievementsCallback: " + status);
		_authInProgress = false;
		if(status) Social.ShowAchievementsUI();
		if(status) LoadAllAchievements();
	}
	public void ShowLeaderboards()
	{		
		if(_authInProgress)
		{
			if(Debugger.Platform) Debug.Log("Auth in progress");
			return;
		}
		
		if(!Social.localUser.authenticated)
		{
			_authInProgress = true;
			Social.localUser.Authenticate(AuthenticateOnLeaderBoardsCallback);
		}
		else
		{
			Social.ShowLeaderboardUI();
		}
	}
	
	public void ShowAchievements()
	{
		Debug.Log("ShowAchievements");
		if(_authInProgress)
		{
			if(Debugger.Platform) Debug.Log("Auth in progress");
			return;
		}
		
		if(!Social.localUser.authenticated)
		{
			_authInProgress = true;
			Debug.Log("Authenticate in ShowAchievements");
			Social.localUser.Authenticate(AuthenticateOnAchievementsCallback);
		}
		else
		{
			Debug.Log("Social.ShowAchievementsUI");
			Social.ShowAchievementsUI();
		}
	}

    #region Additonal features
    public bool OpenURL( string url, OpenURLParameters parameters = null)
	{
		bool success = false;
		try
		{
			Application.OpenURL(url);
			success = true;
		}
		catch
		{
		}
		return success;
	}
    #endregion

	public void SignOut()
	{
		if(_androidPlatform != null)
			_androidPlatform.SignOut();
	}

  public const float MAX_ASPECT = 16.0f / 9.0f;

	#region Singleton impelementation
	
	public static Platform Current
	{
		get
		{
			if(_platform == null)
			{
				_platform = CreatePlatform();
				InitPlatform();
			}
			
			return _platform;
		}
	}
	
	private static Platform CreatePlatform()
	{
		GameObject go = new GameObject();
		go.name = "Platform";
		Platform platform = go.AddComponent<Platform>();	

		DontDestroyOnLoad(go);
		return platform;
	}
	
	public static void InitPlatform()
	{
		if(Debugger.Platform) Debug.Log("Platform Initialize");
		if(!_platformInitialized)
		{
			_platformInitialized = true;
			Current.Initialize(null);
			Load();
			SetLanguageHint();
			
			SoundSystem.Instance.Initialize();
		}
	}
	
    #endregion
	
	public static bool HasSaveGame(int slot)
	{
		return Current.IsFileExists(Current.GetSaveGameFilePath(slot));
	}	

    public const int VERSION_CURRENT = 2;

	#region Changable settings
	private static bool _platformInitialized = false;

	public static readonly string SlotDirectory = Application.persistentDataPath;

	public static readonly string SlotPathTemplate = SlotDirectory + "/Slot_{0}.tradersavegame";
	public static readonly string SlotTempPathTemplate = SlotDirectory + "/SlotTMP_{0}.tradersavegame";
	public static readonly string SlotSearchPattern = "*.tradersavegame";
	
	public static readonly string ProfileSavePath = SlotDirectory + "/Trader.prefs";
	public static readonly string ProfileTempPath = SlotDirectory + "/Trader.temp";

	public static readonly string SlotSuffix = ".tradersavegame";

	public static bool IsFlagEnabled(PlayerPrefsFlags f)
	{
		return (flags & f) != 0;
	}
	
	public static void EnableFlag(PlayerPrefsFlags _flag, bool state)
	{
		if(state)
			flags |= _flag;
		else
			flags &= ~_flag;
		
		Commit();
	}
	
	private static PlayerPrefsFlags flags;
	private static int language;
	private static float musicVolume;
	private static float sfxVolume;

	private static bool autoLogin = false;

	public static PlayerPrefsFlags Flags
	{
		get { return flags; }
		set { flags = value; Commit(); }
	}

	public static int LanguageID
	{
		get { return language; }
		set { language = value; EnableFlag( PlayerPrefsFlags.LanguageForced, true); Commit(); }
	}
	
	public static float MusicVolume
	{
		get { return musicVolume; }
		set { musicVolume = Mathf.Clamp01(value); Commit(); }
	}
	
	public static float SfxVolume
	{
		get { return sfxVolume; }
		set { sfxVolume = Mathf.Clamp01(value); Commit(); }
	}

	public static bool ShowSubtitles
	{
		get { return language > 0; }
	}

	public static void SetLanguageHint()
	{
		if((flags & PlayerPrefsFlags.LanguageForced) == PlayerPrefsFlags.LanguageForced) return;
		Platform.language = Platform.Current.Language;
	}
    #endregion
    #region Internal structure management code
    private static bool inCommit = false;
	private static bool commitedInGroup = false;
	
	public static void Load()
	{
		bool success = false;
		try 
		{
			LoadPrefs();
			success = true;
		} 
		catch(Exception) 
		{
			inCommit = false;
		}
		if(!success) 
		{
			SetDefaults();
		}
	}
	
	public static void SetDefaults()
	{
		BeginCommitGroup();
		musicVolume = 0.9f;
		sfxVolume = 0.9f;
		language = 0;
		flags = PlayerPrefsFlags.AudioEnabled;
		
		for(int i = 0 ; i < _localAchievements.Length ; i++)
		{
			_localAchievements[i] = AchFlags.None;
		}
		
		hasAchievement = HasAchievementToShow();

		EndCommitGroup();
	}
	
	public static void BeginCommitGroup()
	{
		inCommit = true;
		commitedInGroup = false;
	}
	
	public static void EndCommitGroup()
	{
		inCommit = false;
		if(commitedInGroup)
			Commit();
	}
	
	public static void Commit()
	{
		if(inCommit)
		{
			commitedInGroup = true;
			return;
		}
		
		try 
		{
			CommitPrefs();
		} 
		catch(Exception e)
		{
			Debug.Log(e.ToString());
		}
	}

	public static bool AutoLogin
	{
		get { return autoLogin; }
		set { autoLogin = value; }
	}

	private static void LoadPrefs()
	{
		if(!Current.IsFileExists(ProfileSavePath) && Current.IsFileExists(ProfileTempPath))
		{
			Current.MoveFile(ProfileTempPath, ProfileSavePath);
		}
		byte[] data = null;
		Current.ReadFile(ProfileSavePath, out data);
		
		using(PSSBinaryReader reader = new PSSBinaryReader(new MemoryStream(data)))
		{
			int version = reader.ReadInt32();
			
			if(version != VERSION_CURRENT)
			{
				SetDefaults();
				return;
			}
			
			musicVolume = reader.ReadSingle();
			sfxVolume = reader.ReadSingle();
			language = reader.ReadInt32();
			autoLogin = reader.ReadBoolean();
			flags = (PlayerPrefsFlags)reader.ReadInt32();
			
			for(int i = 0 ; i < _localAchievements.Length ; i++)
			{
				_localAchievements[i] = (AchFlags)reader.ReadInt32();
			}

			hasAchievement = HasAchievementToShow();
		}
	}
	
	
	private static void CommitPrefs()
	{
		string directory = System.IO.Path.GetDirectoryName(ProfileTempPath);
		byte[] data = null;
		using(MemoryStream stream = new MemoryStream())
		{
			using(PSSBinaryWriter writer = new PSSBinaryWriter(stream))
			{
				writer.Write(VERSION_CURRENT);
				writer.Write(musicVolume);
				writer.Write(sfxVolume);
				writer.Write(language);
				writer.Write(autoLogin);
				writer.Write((int)flags);
				for(int i = 0 ; i < _localAchievements.Length ; i++)
				{
					writer.Write((int)_localAchievements[i]);
				}
			}
			data = stream.ToArray();
		}
		
		if(!Current.WriteFile(ProfileTempPath, data)) return;
		
		if(Current.IsFileExists(ProfileSavePath))
			Current.DeleteFile(ProfileSavePath);
		Current.MoveFile(ProfileTempPath, ProfileSavePath);
	}
	#endregion
    #region Achievements
    public static AchFlags[] _localAchievements = new AchFlags[PlatformConstants.ACHIEVEMENT_COUNT] ;
	
	public static void SetAchFinished( int id )
	{
		ref AchFlags achFlags = ref _localAchievements[id];
		achFlags = achFlags | AchFlags.Finished;
		
		hasAchievement = HasAchievementToShow();
		
		Platform.Current.SetAchievement( (AchievementID)id,100.0f,null, true,false);
	}
	
	public static void SetAchShown( int id )
	{
		ref AchFlags achFlags = ref _localAchievements[id];
		achFlags = achFlags | AchFlags.Shown;
		
		hasAchievement = HasAchievementToShow();
	}
	
	public static bool IsAchievementFinished( int id )
	{
		return (_localAchievements[id]  & AchFlags.Finished) == AchFlags.Finished ;
	}
	
	public static bool IsAchievementShown( int id )
	{
		return (_localAchievements[id]  & AchFlags.Shown) == AchFlags.Shown ;
	}
	
	public static bool hasAchievement = false;
	
	private static bool HasAchievementToShow()
	{
		for( int i = 0 ; i < _localAchievements.Length ; i++ )
		{			
			if(IsAchievementFinished(i) && !IsAchievementShown(i) )
				return true ;
		}
		return false ;
	}
	
	public static int GetFinishedAchievementID()
	{
		for( int i = 0 ; i < _localAchievements.Length ; i++ )
		{			
			if(IsAchievementFinished(i) && !IsAchievementShown(i) )
				return i ;
		}
		return -1 ;
	}
    #endregion

	#region Trial stuff

	private static bool _isAppOnTrial = false;

	public static bool IsDemo { get { return _isAppOnTrial; } }

	public static void PuchaseApp(Action<bool> onPurchaseFinished)
	{
		OnFullVersionBought(onPurchaseFinished, false);
	}

	private static void OnFullVersionBought(Action<bool> onPurchaseFinished, bool isdemo)
	{
		_isAppOnTrial = isdemo;
		
		if (onPurchaseFinished != null)
			onPurchaseFinished(isdemo);
	}
	#endregion

    #region Private structure
	public static string[] gameCenterAchievmentsIds = new string[(int)AchievementID.Last]
	{
		"ACHIEVEMENT_ID_01",
		"ACHIEVEMENT_ID_02",
		"ACHIEVEMENT_ID_03",
		"ACHIEVEMENT_ID_04",
		"ACHIEVEMENT_ID_05",
		"ACHIEVEMENT_ID_06",
		"ACHIEVEMENT_ID_07",
		"ACHIEVEMENT_ID_08",
		"ACHIEVEMENT_ID_09",
		"ACHIEVEMENT_ID_10",
		"ACHIEVEMENT_ID_11",
		"ACHIEVEMENT_ID_12",
		"ACHIEVEMENT_ID_13",
		"ACHIEVEMENT_ID_14",
		"ACHIEVEMENT_ID_15",
		"ACHIEVEMENT_ID_16"
	};	
	
	public static string[] leaderBoardsIds = new string[(int)LeaderboardID.Last]
	{
		"LEADERBOARD_ID_01"
	};		
	
	protected PlatformAchievement[] achievements ;
	protected PlatformLeaderboard[] leaderboards ;

    #endregion

	protected GooglePlayGames.PlayGamesPlatform _androidPlatform;

	private PlatformStatus _status;
	
	protected bool _authInProgress = false;
	
	public static Platform _platform;
}

public class MacAppStorePlatform : MonoBehaviour
{
}

public class IOSPlatform : MonoBehaviour
{
}

public class PlatformAchievement : IPlatformAchievement
{
	public AchievementID type { get; set; }

	public string id  { get; set; }

	public string name  { get; set; }
	
	public string desc  { get; set; }
	
	public uint time  { get; set; }
	
	public bool achieved  { get; set; }
	
	public string log {
		get { 
			return string.Format("{0} {1}, {2}]",achieved?"[YES]":string.Empty,id,name);
		}
	}
	
	public PlatformAchievement(AchievementID type)
	{
		this.type = type;
		this.id = string.Format("NEW_ACHIEVEMENT_1_{0}", (int)type+1);
		this.name = string.Empty;
		this.desc = string.Empty;
		this.time = 0;
		this.achieved = false;
	}

	public PlatformAchievement(AchievementID type, string idName)
	{
		this.type = type;
		this.id = idName ;
		this.name = string.Empty;
		this.desc = string.Empty;
		this.time = 0;
		this.achieved = false;
	}
}

public class PlatformLeaderboard : IPlatformLeaderboard
{
	public LeaderboardID leaderboardID { get; set; }
	
	public string id  { get; set; }
	
	public string name  { get; set; }
	
	public string desc  { get; set; }
	
	public PlatformLeaderboard(LeaderboardID id)
	{
		this.leaderboardID = id;
		this.id = string.Format("LEADERBOARD_{0}", (int)id+1);
		this.name = string.Empty;
		this.desc = string.Empty;
	}

	public PlatformLeaderboard(LeaderboardID id, string idName)
	{
		this.leaderboardID = id;
		this.id = idName;
		this.name = string.Empty;
		this.desc = string.Empty;
	}
}

public class PlatformStats : IPlatformStats
{
	public StatType statID { get; set; }
	
	public string id  { get; set; }
	
	public int intValue { get; set ; }
	
	public long longValue { get; set ; }
	
	public PlatformStats(StatType id, int plus)
	{
		this.statID = id;
		this.id = string.Format("STAT_{0}", (int)id + plus);
		this.intValue = 0 ;
		this.longValue = 0 ;
	}

	public PlatformStats(StatType id, string idName)
	{
		this.statID = id;
		this.id = idName;
		this.intValue = 0 ;
		this.longValue = 0 ;
	}
}

public class StatsPopup : MonoBehaviour
{
	protected SpriteText[] texts;
	protected Button btnOK;

	protected TraderSlideShow slideShow;
	
	public void Initialize(TraderSlideShow slideShow)
	{
		this.slideShow = slideShow;
		
		texts[0].Text = TraderGame.GameStats.Cash.ToString();
		texts[1].Text = TraderGame.GameStats.Day.ToString();
		texts[2].Text = string.Format("{0}/{1}",TraderGame.GameStats.FinishedQuests,TraderGame.GameStats.TotalQuests);
		texts[3].Text = TraderGame.GameStats.Maps.ToString();
		texts[4].Text = TraderGame.GameStats.People.ToString();
		texts[5].Text = TraderGame.GameStats.Carts.ToString();
		texts[6].Text = TraderGame.GameStats.AmountOfDiamonds.ToString();
		texts[7].Text = TraderGame.GameStats.Points.ToString();
	}
	
	public void Show()
	{
		SetVisible(true);
	}
	
	public void Hide()
	{
		SetVisible(false);
	}
	
	public void SetVisible(bool visible)
	{
		gameObject.SetActive(visible);
		btnOK.gameObject.SetActive(visible);
	}
	
	public void Button_OK(Button source)
	{
		slideShow.NextScene();
	}
}

[System.Serializable]
public class SlideShowItem
{
    public GameObject pic;
    public string text;
    public Button button;

	public void Show(SpriteText text)
	{
        SetVisible(true,text);
    }
	
	public void Hide()
	{
        SetVisible(false,null);
	}

    public void SetVisible(bool state, SpriteText textSprite)
    {
		button.gameObject.SetActive(state);
        pic.SetActive(state);
        if (state == true)
        {
			string textstring = text;
			if(text.Equals("INT_3")) textstring = string.Format(Localization.current.GetMessage(text), TraderManager.Instance.GetWinCashAmount());
			else textstring = Localization.current.GetMessage(text);
			textSprite.Text = textstring;
		}
	}
}

[System.Serializable]
public class TraderSlideShow : MonoBehaviour 
{
	public TargetScene targetScene;
	
	public bool canSkip;
	
	public SpriteText spriteText;

    public SlideShowItem[] slides;

    private int currentSlide;
	
	public GameObject nextPopup;
	public TraderStatsPopup nextPopupBeh;
	
	public void Start ()
	{	
		Game.Initialize(null);
		
		ObjectManager.Instance.InitButtons();
		ObjectManager.Instance.AddCamera(this.camera);
		
		if(nextPopup != null)
		{
			nextPopupBeh = nextPopup.GetComponent<TraderStatsPopup>();
			nextPopupBeh.Initialize(this);
			
			nextPopupBeh.Hide();
		}
		
		for (int i = 0; i < slides.Length; i++) 
		{
			slides[i].Hide();	
		}

        currentSlide = 0;

        slides[currentSlide].Show(spriteText);	
	}
	
	public void OnLeave()
	{
	}
	
	public void Button_OK(Button source)
	{
        NextSlide(source);
	}

	public void NextSlide(Button source)
    {
		slides[currentSlide].Hide();
		
		if(++currentSlide >= slides.Length)
		{
			if(nextPopupBeh != null)
			{
				spriteText.gameObject.SetActive(false);
				source.gameObject.SetActive(false);
				nextPopupBeh.Show();
			}
			else NextScene();	
		}
        else
        {
            slides[currentSlide].Show(spriteText);
        }
	}

	public void NextScene()
	{
		switch(targetScene)
		{
		case TargetScene.Game:
			Game.ChangeScene(GameScene.SCENE_GAME);
			break;
		case TargetScene.Menu:
			Game.ChangeScene(MenuScene.SCENE_MAINMENU);
			break;
		}
	}

}
