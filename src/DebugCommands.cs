/*
 * Registers in-game debug console commands that report loaded resources and texture memory and let
 * a tester change the current player's goods, diamonds, cash, crew and carts, set or reset
 * achievements, and report a leaderboard score. Each handler takes the split command line, reads
 * its arguments from index 1 onward, and returns a string for the console to show. Handlers act
 * through TraderManager.Instance.CurrentPlayer or Platform.Current. Nothing is registered until
 * InitDebugConsole runs. The static Instance holds whichever component last called Instantiate or
 * OnInitialize, and the DEBUG_CONSOLE symbol defined here applies to this file only.
 */
#define DEBUG_CONSOLE
using UnityEngine;
using System;
using System.Text;

public class DebugCommands : MonoBehaviour
{
	/// <summary>
	/// Shared handle written from two places; each call of Instantiate or OnInitialize replaces the
	/// previous value, so the last caller wins.
	/// </summary>
	private static DebugCommands _instance;
	public static DebugCommands Instance { get {return _instance;}}

	public static void Instantiate(DebugCommands kd){
		_instance = kd;
	}

	private StringBuilder displayString = new StringBuilder();

    public void OnInitialize() {
		_instance = this;
	}

    /// <summary>
    /// Must run before any command can be typed. The log callback is hooked first, then each
    /// command word is bound to its handler; the words match the handler names only loosely, so
    /// 'res' runs ListResources and 'carts' runs CartOp.
    /// </summary>
    public void InitDebugConsole()
    {
        DebugConsole.RegisterLogCallback();
        DebugConsole.RegisterCommand("ach", AchievementOp);
        DebugConsole.RegisterCommand("achs", ListAchievements);
        DebugConsole.RegisterCommand("carts", CartOp);
        DebugConsole.RegisterCommand("diamonds", DiamondsOp);
        DebugConsole.RegisterCommand("crew", CrewOp);
        DebugConsole.RegisterCommand("good", GoodOp);
        DebugConsole.RegisterCommand("goods", ListGoods);
        DebugConsole.RegisterCommand("money", MoneyOp);
        DebugConsole.RegisterCommand("leaderboard", SetLeaderboardScore);
        DebugConsole.RegisterCommand("res", ListResources);
	}
    
    /// <summary>
    /// Bits per pixel used by the size estimate; ATF formats and any format not listed return 0, so
    /// such textures add nothing to the totals in ListResources.
    /// </summary>
    int GetBitsPerPixel(TextureFormat format)
    {
        switch (format)
        {
            case TextureFormat.Alpha8: //  Alpha-only texture format, 8 bit integer
                return 8;
            case TextureFormat.ARGB4444: //  A 16 bits/pixel texture format. Texture stores color with an alpha channel.
                return 16;
            case TextureFormat.RGBA4444: //  A 16 bits/pixel texture format.  
                return 16;
            case TextureFormat.RGB24:   // A color texture format, 8 bits per channel.
                return 24;
            case TextureFormat.RGBA32:  //Color with alpha texture format, 8 bits per channel.
            case TextureFormat.ARGB32:  //Color with alpha texture format, 8 bits per channel.
                return 32;
            case TextureFormat.RGB565:   //  A 16 bit color texture format.
                return 16;
            case TextureFormat.DXT1:    // Compressed color texture format.
                return 4;
            case TextureFormat.DXT5:    // Compressed color with alpha channel texture format.
                return 8;
            case TextureFormat.PVRTC_RGB2:
            case TextureFormat.PVRTC_RGBA2:
                return 2;
            case TextureFormat.PVRTC_RGB4:
            case TextureFormat.PVRTC_RGBA4:
                return 4;
            case TextureFormat.ETC_RGB4:
            case TextureFormat.ATC_RGB4:
                return 4;
            case TextureFormat.ATC_RGBA8:
                return 8;
            case TextureFormat.BGRA32:
                return 32;
            case TextureFormat.ATF_RGB_DXT1:
            case TextureFormat.ATF_RGBA_JPG:
            case TextureFormat.ATF_RGB_JPG:
                return 0;
            default:
                return 0;
        }
    }

      
    /// <summary>
    /// Calculates the size in bytes for Texture2D or Cubemap textures.
    /// </summary>
    /// <param name="tTexture">Texture Object of type Texture2D or Cubemap</param>
    /// <returns>size in bytes or 0 if tTexture is not a Texture2D or Cubemap</returns>
    int CalculateTextureSizeBytes(Texture tTexture)
    {
        int tWidth = tTexture.width;
        int tHeight = tTexture.height;
        if (tTexture is Texture2D)
        {
            Texture2D tTexture2D = tTexture as Texture2D;
            int bitsPerPixel = GetBitsPerPixel(tTexture2D.format);
            int mipMapCount = tTexture2D.mipmapCount;
            int mipLevel = 1;
            int tSize = 0;
            // Adds one term per mip level, halving width and height by integer division after
            // each; a 256x256 RGBA32 texture with 9 mips gives 262144 + 65536 + 16384 + ... + 4 =
            // 349524 bytes.
            while (mipLevel <= mipMapCount)
            {
                // Multiplying before dividing by 8 keeps 4-bit and 2-bit formats from truncating
                // to zero per pixel, though a 1x1 DXT1 level still gives 4 / 8 = 0 bytes.
                tSize += tWidth * tHeight * bitsPerPixel / 8;
                tWidth = tWidth / 2;
                tHeight = tHeight / 2;
                mipLevel++;
            }
            return tSize;
        }

        if (tTexture is Cubemap)
        {
            Cubemap tTextureCube = tTexture as Cubemap;
            int bitsPerPixel = GetBitsPerPixel(tTextureCube.format);
            // Cubemaps are counted as six full faces, with no mip levels added.
            return tWidth * tHeight * 6 * bitsPerPixel / 8;
        }

        return 0;   // Error: NOT a Texture2D or Cubemap object 
    }

    public object ListResources(params string[] args) {
        var stringBuilder = new StringBuilder();
        // With no argument or with 'all', only counts are printed, taken from every loaded object
        // of each type, including assets that are not in a scene.
        if (args.Length <= 1 || args[1] == "all") {
            stringBuilder.AppendLine("All " + Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object)).Length);
            stringBuilder.AppendLine("Textures " + Resources.FindObjectsOfTypeAll(typeof(Texture)).Length);
            stringBuilder.AppendLine("AudioClips " + Resources.FindObjectsOfTypeAll(typeof(AudioClip)).Length);
            stringBuilder.AppendLine("Meshes " + Resources.FindObjectsOfTypeAll(typeof(Mesh)).Length);
            stringBuilder.AppendLine("Materials " + Resources.FindObjectsOfTypeAll(typeof(Material)).Length);
            stringBuilder.AppendLine("GameObjects " + Resources.FindObjectsOfTypeAll(typeof(GameObject)).Length);
            stringBuilder.AppendLine("Components " + Resources.FindObjectsOfTypeAll(typeof(Component)).Length);
        }
        else if (args[1] == "tex") {
            // 'res tex' lists each texture that is at least 256 pixels on both sides, while 'res
            // tex summary' prints only the total; every texture is summed either way.
            bool bDetailed = true;
            if (args.Length > 2 && args[2] == "summary") {
                bDetailed = false;
            }
            Texture2D[] texList = Resources.FindObjectsOfTypeAll<Texture2D>();
            // Kept as long so the running total of many large textures does not overflow int.
            long size = 0;
            foreach (Texture2D tex in texList) {
                var s = CalculateTextureSizeBytes(tex);
                size += s;
                if (bDetailed && tex.width >= 256 && tex.height >= 256) {
                    stringBuilder.Append(tex.name);
                    stringBuilder.Append(" ");
                    stringBuilder.Append(tex.width);
                    stringBuilder.Append(", ");
                    stringBuilder.Append(tex.height);
                    stringBuilder.Append(", ");
                    stringBuilder.Append(tex.format);
                    stringBuilder.Append(", ");
                    // Kilobytes are truncated, so a texture of 1500 bytes shows as 1 KB.
                    stringBuilder.Append(s / 1024);
                    stringBuilder.Append(" KB");
                    stringBuilder.AppendLine();
                }
            }
            // Integer division drops the remainder, so a total of 1.9 MB prints as 1 MB.
            size = size / 1024 / 1024; // Convert bytes to number of megabytes
            stringBuilder.AppendLine("Total mem: " + size + " MB");
        }
        else if (args[1] == "mat" || args[1] == "mesh" || args[1] == "audio") {
        }
        else {
            stringBuilder.AppendLine("Usage: res [tex|mat|audio|mesh|all]");
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Needs both a verb and a name, as in 'ach set SomeName'. Enum.Parse is case-sensitive and
    /// also accepts a numeric string. Any exception from parsing or from the platform call is
    /// reported as a bad achievement type.
    /// </summary>
    public object AchievementOp(params string[] args) {

        if (args.Length > 2) {
            if (args[1] == "set") {
                try {
                    AchievementID achID = (AchievementID)Enum.Parse(typeof(AchievementID), args[2]);
                    Platform.Current.SetAchievement(achID);
                    return "Set Achievement '" + achID.ToString();
                }
                catch {
                    return "Type proper achievement type in 'ach'";
                }
            }
            else if (args[1] == "reset") {
                try {
                    AchievementID achID = (AchievementID)Enum.Parse(typeof(AchievementID), args[2]);
                    Platform.Current.ResetAchievement(achID);
                    return "Reset Achievement '" + achID.ToString();
                }
                catch {
                    return "Type proper achievement type in 'ach'";
                }
            }
            else {
                return "Type proper command ('set' or 'reset') in 'ach'";
            }
        }
        else {
            return "Type 'set' or 'reset' and achievement type after 'ach'";
        }
    }
    
	/// <summary>
	/// 'good Name' only reports the quantity, while 'good Name N' adds N when N is positive and
	/// removes |N| otherwise. int.TryParse writes 0 on failure, so a non-numeric amount removes
	/// zero instead of adding the default 1. Any exception, including one from the player calls, is
	/// reported as a bad good type.
	/// </summary>
	public object GoodOp(params string[] args){
		
		if ( args.Length > 1) {

			try {
				Goods good = (Goods)Enum.Parse(typeof(Goods), args[1]);

				if (args.Length > 2) {
					int amount = 1;
					int.TryParse(args[2], out amount);
					Player player = TraderManager.Instance.CurrentPlayer;
					if (amount > 0) {
						player.AddGoods(good, 0, amount);
					}
					else {
						player.RemoveGoodsFromBag(good, Mathf.Abs(amount));
					}
				}

				return string.Format("Current [{0}]: {1}", good.ToString(), TraderManager.Instance.CurrentPlayer.GetQuantityOf(good));

			}
			catch {

				return "Type proper good type after 'good'";

			}
			
		}
		else{
			return "Type good type after 'good' and/or amount";
		}
	}

    /// <summary>
    /// Unlike in GoodOp, the amount is applied only when it parses; 'diamonds -5' removes 5, and
    /// 'diamonds 0' calls the removal with 0.
    /// </summary>
    public object DiamondsOp(params string[] args) {

        if (args.Length > 1) {

            int amount = 1;

            if (int.TryParse(args[1], out amount)) {

                if (amount > 0) {

                    TraderManager.Instance.CurrentPlayer.AddGoods(Goods.Diamonds, 0, amount);

                }
                else {

                    TraderManager.Instance.CurrentPlayer.RemoveGoodsFromBag(Goods.Diamonds, Mathf.Abs(amount));

                }

                return "Current diamonds: " + TraderManager.Instance.CurrentPlayer.GetQuantityOf(Goods.Diamonds);

            }
            else {
                return "Type diamonds as int number";
            }

        }
        else {

			return "Current diamonds: " + TraderManager.Instance.CurrentPlayer.GetQuantityOf(Goods.Diamonds);

        }
    }

    /// <summary>
    /// Works like DiamondsOp but on cash: a parsed positive number is added, zero or a negative
    /// number is removed by its absolute value, and no argument just prints the balance.
    /// </summary>
    public object MoneyOp(params string[] args) {

		if ( args.Length > 1){

            int amount = 1;

            if (int.TryParse(args[1], out amount)) {

                if (amount > 0) {

                    TraderManager.Instance.CurrentPlayer.AddCash(amount);

                    return "Current money: " + TraderManager.Instance.CurrentPlayer.Cash;
                }
                else {
                    TraderManager.Instance.CurrentPlayer.RemoveCash(Mathf.Abs(amount));



                    return "Current money: " + TraderManager.Instance.CurrentPlayer.Cash;
                }

            }
            else{
                return "Type money as int number";
            }

		}
		else{

			return "Current money: " + TraderManager.Instance.CurrentPlayer.Cash;
		}
	}
	
	/// <summary>
	/// Crew count follows the same rules as MoneyOp, through AddPeople and RemovePeople.
	/// </summary>
	public object CrewOp(params string[] args){
		
		if ( args.Length > 1){

            int amount = 1;

            if (int.TryParse(args[1], out amount)) {

                if (amount > 0) {
                    TraderManager.Instance.CurrentPlayer.AddPeople(amount);

                    return "Current crew: " + TraderManager.Instance.CurrentPlayer.People;
                }
                else {
                    TraderManager.Instance.CurrentPlayer.RemovePeople(Mathf.Abs(amount));

                    return "Current crew: " + TraderManager.Instance.CurrentPlayer.People;
                }

            }
            else{
                return "Type crew as int number";
            }

		}
		else{
			
			return "Current crew: " + TraderManager.Instance.CurrentPlayer.People;

		}
	}
	
	/// <summary>
	/// Unlike MoneyOp and CrewOp, a failed parse is not rejected: TryParse leaves amount at 0, so
	/// 'carts abc' calls RemoveCarts(0) and prints the count.
	/// </summary>
	public object CartOp(params string[] args){
		
		if ( args.Length > 1){

            int amount = 1;
            if (args.Length > 1)
            {
                int.TryParse(args[1], out amount);
            }

			if( amount > 0 ){
                TraderManager.Instance.CurrentPlayer.AddCarts(amount);

                return "Current carts: " + TraderManager.Instance.CurrentPlayer.Carts;
			}
			else {
                TraderManager.Instance.CurrentPlayer.RemoveCarts(Mathf.Abs(amount));

                return "Current carts: " + TraderManager.Instance.CurrentPlayer.Carts;
			}

		}
		else{

            return "Current carts: " + TraderManager.Instance.CurrentPlayer.Carts;

		}
	}

    /// <summary>
    /// Numbers the goods from 1 in enum order, with a newline between entries but none after the
    /// last.
    /// </summary>
    public object ListGoods(params string[] args)
    {
        var stringBuilder = new StringBuilder();
        int i = 0;
        foreach (Goods good in Enum.GetValues(typeof(Goods))) {
            if (i > 0) {
                stringBuilder.Append("\n");
            }
            i++;
            stringBuilder.Append("(" + i + ") ");
            stringBuilder.Append(good.ToString());

        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Achievements are numbered from 0, unlike goods in ListGoods. The Last member is skipped in
    /// both passes, so the numbers count only real achievements.
    /// </summary>
    public object ListAchievements(params string[] args)
    {
        var stringBuilder = new StringBuilder();
        int i = 0;
        stringBuilder.Append("All achievements possible in game:\n");
        foreach (AchievementID ach in Enum.GetValues(typeof(AchievementID))) {
            if (ach == AchievementID.Last) {
                continue;
            }
            stringBuilder.Append("\n");

            stringBuilder.Append("(" + i + ") ");
            stringBuilder.Append(ach.ToString());
            i++;
        }
        stringBuilder.Append("\n\nPlayer achievements:\n");
        // The second pass asks the platform about each achievement and lists only the ones it
        // reports as achieved.
        foreach (AchievementID ach in Enum.GetValues(typeof(AchievementID))) {
            if (ach == AchievementID.Last) {
                continue;
            }
            var achievement = Platform.Current.GetAchievement(ach);
            if (achievement.achieved) {
                stringBuilder.Append("\n" + ach.ToString());
            }

        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Not public, yet reachable through the delegate registered as 'leaderboard'. A parsed value
    /// goes straight to the Score board, and a missing argument prints the usage line.
    /// </summary>
    object SetLeaderboardScore(params string[] args) {
        if (args.Length > 1) {
            int points = 0;
            if (int.TryParse(args[1], out points)) {
                Platform.Current.ReportScore(LeaderboardID.Score, points);
                return "Leaderboard set to " + points;
            }
            else {
                return "Score number is invalid";
            }
        }
        return "Usage: leaderboard <value> - set score and send it to active platform";
    }

}
