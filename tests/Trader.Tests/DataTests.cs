/*
 * Checks that the game's data tables and language files keep the rules the game code relies on.
 * The route test builds an undirected graph from the connection rows and runs a breadth-first
 * search from place 2. The quest test links each quest to the one that requires it and walks every
 * chain from its Start. The language test gathers every key the game can look up, from a scan of
 * the src folder and from the tables, and checks it in each shipped language. Changing a language
 * is remembered in Platform.LanguageID, so tests that switch languages set GB again when they
 * finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The rules the game's data tables and language files must keep for the model classes in src/.
/// </summary>
public class DataTests
{
	/// <summary>
	/// One shared instance holds every table read below; these tests only read it.
	/// </summary>
	static readonly TraderGlobals G = TraderGlobals.Instance;
	/// <summary>
	/// Each of these languages must pass CheckLanguage in full.
	/// </summary>
	static readonly GameLang[] Shipped = { GameLang.GB, GameLang.DE, GameLang.ES, GameLang.FR, GameLang.PL };

	// Keys formatted with arguments, and how many; every other key is shown as it is.
	const string FormatArgs =
		"M_BuyX=1 M_BCarQuestionNo=1 M_BCarQuestion1Men=1 M_BCarQuestionXMens=2 M_BCarQuestion=1 M_SellX=1 " +
		"M_FireX=1 M_HireX=1 M_XKg=1 M_X/XKg=2 M_MarktNoGoodsXForX=2 M_SDiamonds1/X=1 M_SDiamondsX/X=2 " +
		"M_MineFound1/X=1 M_RuinFound1/X=1 M_MineFoundX/X=2 M_RuinFoundX/X=2 M_SlotX=1 M_SaveDate:S=1 " +
		"M_Town:S=1 M_Day:S=1 M_Gold:S=1 M_WantSaveX?=1 M_Gold:X=1 M_Fortune:X=1 M_People:X=1 M_Maps:X=1 " +
		"M_Diamonds:X=1 M_Day:X=1 M_Title:S=1 M_Cars:X=1 M_Capa:X/X=2 M_TravelCost=1 INT_3=1 EV_OK=1 " +
		"EV_NotEnoughCash=1 EV_BridgeEvent=1 EV_BanditsEvent=1 EV_ArmyEvent=1 EV_BearEvent=1 EV_WetRoadEvent=1 " +
		"EV_TreeEvent=1 EV_WheelEvent=1 EV_KrakenEvent=1 EV_StormEvent=1 EV_SandBankEvent=1 EV_DiseaseEvent=1";

	/// <summary>
	/// Column 1 of a towns row holds the place type as a string, such as "town", "port" or "vill".
	/// </summary>
	static string Type(int place)
	{
		return TraderGlobals.towns[place, 1];
	}

	/// <summary>
	/// Towns and ports have every building, a village has only a market, and any other type has
	/// none; so a vill passes for Market and fails for Tavern.
	/// </summary>
	static bool HasBuilding(int place, BuildingType b)
	{
		string t = Type(place);
		return t == "town" || t == "port" || (b == BuildingType.Market && t == "vill");
	}

	/// <summary>
	/// Gives a new Localization switched to the language; the switch is also stored in
	/// Platform.LanguageID, so it outlasts this object.
	/// </summary>
	static Localization Lang(GameLang lang)
	{
		Localization loc = new Localization();
		loc.ChangeLanguage((int)lang);
		return loc;
	}

	[Fact]
	public void EveryPlaceIsReachableFromTheStartAndPortsAreJoinedBySea()
	{
		int places = TraderGlobals.towns.GetLength(0);
		// The count is fixed at 33, so adding a place to the table means changing this test too.
		Assert.Equal(33, places);
		int[,] c = G.connections;
		List<int>[] next = Enumerable.Range(0, places).Select(i => new List<int>()).ToArray();
		HashSet<int> seaPorts = new HashSet<int>();
		for (int i = 0; i < c.GetLength(0); i++)
		{
			int a = c[i, 0], b = c[i, 1];
			// Each route row joins two different places that exist.
			Assert.True(a >= 0 && a < places && b >= 0 && b < places && a != b, "route " + i);
			// Column 2 must be positive and column 3, the connection type, must lie between 0 and
			// 2.
			Assert.True(c[i, 2] > 0 && c[i, 3] >= 0 && c[i, 3] <= 2, "route " + i);
			// Edges go into next in both directions, so this also fails when a pair is listed a
			// second time in the opposite order.
			Assert.DoesNotContain(b, next[a]);
			// A sea route may only join two ports; both ends are recorded so the last loop can
			// require every port to have one.
			if (c[i, 3] == (int)PlaceConnectionType.Sea)
			{
				Assert.True(Type(a) == "port" && Type(b) == "port", "sea route " + i);
				seaPorts.Add(a);
				seaPorts.Add(b);
			}
			next[a].Add(b);
			next[b].Add(a);
		}
		// The search starts at place 2, where a new game begins, and seen.Add decides whether a
		// neighbour is new, so each place is queued once.
		HashSet<int> seen = new HashSet<int> { 2 };
		Queue<int> todo = new Queue<int>(seen);
		while (todo.Count > 0)
			foreach (int n in next[todo.Dequeue()])
				if (seen.Add(n))
					todo.Enqueue(n);
		// A place that no chain of routes reaches from the start would be left out of seen.
		Assert.Equal(places, seen.Count);
		// Being a port and lying on a sea route must go together: no port without a sea route, no
		// sea route to a non-port.
		for (int p = 0; p < places; p++)
			Assert.Equal(Type(p) == "port", seaPorts.Contains(p));
	}

	[Fact]
	public void QuestChainsRunFromStartToEndAtPlacesWithTheBuilding()
	{
		int[,] q = G.quests;
		int n = q.GetLength(0);
		// Rows 87 and 93 are read further down, so the table needs at least 94 rows.
		Assert.True(n >= 94);
		Assert.Equal(7, q.GetLength(1));
		// nextStep[r] will hold the one quest that requires quest r, or -1 if none does.
		int[] nextStep = Enumerable.Repeat(-1, n).ToArray();
		for (int i = 0; i < n; i++)
		{
			BuildingType b = (BuildingType)q[i, (int)QuestArray.BuildingType];
			QuestType type = (QuestType)q[i, (int)QuestArray.Type];
			Assert.True(HasBuilding(q[i, (int)QuestArray.PlaceId], b), "quest " + i + " has no " + b);
			Assert.InRange(q[i, (int)QuestArray.TextId], 0, G.questTexts.GetLength(0) - 1);
			Assert.InRange(q[i, (int)QuestArray.PersonId], 8, 21);
			Assert.InRange(q[i, (int)QuestArray.GoldRew], 1, 100000);
			Assert.InRange((int)type, 0, 2);
			// A Start quest needs no earlier quest, so its ReqQuest column is not read.
			if (type == QuestType.Start)
				continue;
			int req = q[i, (int)QuestArray.ReqQuest];
			Assert.InRange(req, 0, n - 1);
			// An End closes its chain, so no quest may require one.
			Assert.NotEqual(QuestType.End, (QuestType)q[req, (int)QuestArray.Type]);
			// Two quests requiring the same quest would split the chain.
			Assert.True(nextStep[req] == -1, "quest " + req + " leads to two steps");
			nextStep[req] = i;
		}
		HashSet<int> reached = new HashSet<int>();
		for (int i = 0; i < n; i++)
		{
			if ((QuestType)q[i, (int)QuestArray.Type] != QuestType.Start)
				continue;
			int step = i;
			// reached.Add returns false on a quest already walked, which stops a loop or a chain
			// that runs into another; the assertion after the loop then fails unless the walk
			// stopped on an End.
			while (reached.Add(step) && (QuestType)q[step, (int)QuestArray.Type] != QuestType.End)
			{
				Assert.True(nextStep[step] != -1, "chain of quest " + i + " stops at " + step + " without an End");
				step = nextStep[step];
			}
			Assert.Equal(QuestType.End, (QuestType)q[step, (int)QuestArray.Type]);
			// Building.OnEnter gives the scaled reward of a Start to the next End at the same place
			// and building, which must be the End of this chain.
			int firstEnd = Enumerable.Range(i + 1, n - i - 1).FirstOrDefault(k =>
				(QuestType)q[k, (int)QuestArray.Type] == QuestType.End && q[k, 0] == q[i, 0] && q[k, 1] == q[i, 1]);
			Assert.Equal(step, firstEnd);
		}
		// With every quest reached, none is left outside a chain that begins at a Start.
		Assert.Equal(n, reached.Count);
		Assert.Equal(QuestType.End, (QuestType)q[87, (int)QuestArray.Type]);
		Assert.Equal(QuestType.End, (QuestType)q[93, (int)QuestArray.Type]);
	}

	[Fact]
	public void SpecialOffersAreInMarketTownsAndMatchTheirTavernTips()
	{
		int[,] o = G.specialOffers;
		// Each special offer is paired by index with the tavern tip at the same index.
		Assert.True(G.tavernEco.Length >= 30);
		Assert.Equal(G.tavernEco.Length, o.GetLength(0));
		Localization gb = Lang(GameLang.GB);
		for (int i = 0; i < o.GetLength(0); i++)
		{
			int town = o[i, (int)SpecialOfferArr.Town], good = o[i, (int)SpecialOfferArr.Good];
			bool up = o[i, (int)SpecialOfferArr.UpDown] == 1;
			Assert.True(HasBuilding(town, BuildingType.Market), "offer " + i);
			// Villages trade only goods 0 to 4; towns and ports trade goods 0 to 9.
			Assert.InRange(good, 0, Type(town) == "vill" ? 4 : 9);
			Assert.InRange(o[i, (int)SpecialOfferArr.UpDown], 0, 1);
			// Only the GB texts are checked; the tip must name the town and the good, compared
			// without case.
			string tip = gb[G.tavernEco[i]].ToLowerInvariant();
			Assert.Contains(gb[TraderGlobals.towns[town, 0]].ToLowerInvariant(), tip);
			Assert.Contains(gb["I_" + good].ToLowerInvariant(), tip);
			// A tip that says "cheap" must belong to an offer with UpDown 0, and any other tip to
			// an offer with UpDown 1.
			Assert.True(up != tip.Contains("cheap"), "tip " + i + " tells the wrong way");
		}
	}

	[Fact]
	public void NumbersFitTheRulesOfPlayerAndPlace()
	{
		// One entry per title up to and including WIN.
		int[] t = G.titleReq;
		Assert.Equal((int)PlayerTitle.WIN + 1, t.Length);
		// The first entry may not exceed 300, the cash a new game starts with.
		Assert.True(t[0] <= 300);
		for (int i = 1; i < t.Length; i++)
			Assert.True(t[i] > t[i - 1], "titleReq " + i);
		Assert.True(t[10] > 150000, "the BigGun achievement needs 150000 before the game is won");
		Assert.Equal(11, G.goods.GetLength(0));
		for (int g = 0; g < 11; g++)
		{
			Assert.True(G.goods[g, 0] > 0 && G.goods[g, 0] < G.goods[g, 1], "prices of good " + g);
			Assert.InRange(G.goods[g, 3], 1, G.ONE_CART_CAP);
			if (g < 5)
				Assert.True(G.goods[g, 1] / 2 > G.goods[g, 0], "villages must sell good " + g + " cheaper");
		}
		Assert.True(G.OFFER_DURATION > 0);
		Assert.Equal((int)AchievementID.Last, G.achievments.Length);
		Assert.True(G.tavernNames.Length >= 25 && G.tavernInfo.Length >= 30 && G.tavernMap.Length >= 6);
		Assert.True(G.tavernEnd.Length >= 5);
	}

	/// <summary>
	/// Maps each key to the number of format arguments its text takes. FormatArgs goes in first and
	/// add never overwrites, so its counts win over the 0 given to scanned keys.
	/// </summary>
	static Dictionary<string, int> KeysWithArgs()
	{
		Dictionary<string, int> keys = FormatArgs.Split(' ').Select(s => s.Split('='))
			.ToDictionary(s => s[0], s => int.Parse(s[1]));
		Action<string, int> add = (k, a) => { if (!keys.ContainsKey(k)) keys.Add(k, a); };
		string dir = AppContext.BaseDirectory;
		// Climbs from the test binary's folder until the solution file is found, so the source
		// scan works from any build folder.
		while (!File.Exists(Path.Combine(dir, "Trader.sln")))
			dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
		// Group 2 holds the rest of the line after a lookup, so every key-shaped literal on that
		// line counts as a key, not only the first argument.
		Regex call = new Regex(@"(Localization\.current\[|GetString\(|GetMessage\()(.*)");
		// Only quoted letters, an underscore, then non-space text without braces count as keys:
		// "M_Help" and "I_3" match, "Hello" does not.
		Regex literal = new Regex("\"([A-Za-z]+_[^\"{}\\s]+)\"");
		foreach (string file in Directory.GetFiles(Path.Combine(dir, "src"), "*.cs", SearchOption.AllDirectories))
			foreach (Match m in call.Matches(File.ReadAllText(file)))
				foreach (Match k in literal.Matches(m.Groups[2].Value))
					add(k.Groups[1].Value, 0);
		foreach (string k in new[] { "M_Help", "M_Credits", "M_NewGameQuestion", "INT_1", "INT_2", "INT_4", "WIN_1", "WIN_2", "WIN_3", "LOSE_1", "LOSE_2", "LOSE_3" })
			add(k, 0);
		for (int i = 0; i < 11; i++) { add("I_" + i, 0); add("T_" + i, 0); }
		for (int i = 0; i < G.achievments.Length; i++) add("A_" + i, 0);
		for (int i = 0; i < TraderGlobals.towns.GetLength(0); i++) { add(TraderGlobals.towns[i, 0], 0); add(TraderGlobals.towns[i, 5], 0); }
		// Column 0 of a quest text takes one argument and column 1 none.
		for (int i = 0; i < G.questTexts.GetLength(0); i++) { add(G.questTexts[i, 0], 1); add(G.questTexts[i, 1], 0); }
		foreach (string k in G.tavernInfo.Concat(G.tavernEco).Concat(G.tavernEnd)) add(k, 0);
		// Tavern map tips take one argument, unlike the other tavern texts.
		foreach (string k in G.tavernMap) add(k, 1);
		return keys;
	}

	[Fact]
	public void EveryKeyIsInEveryLanguageWithItsFormatArguments()
	{
		Dictionary<string, int> keys = KeysWithArgs();
		Localization gb = Lang(GameLang.GB);
		// Each language switch is remembered, so the finally sets GB again even when an assertion
		// fails.
		try
		{
			foreach (GameLang lang in Shipped)
				CheckLanguage(Lang(lang), lang, keys, gb);
		}
		finally
		{
			gb.ChangeLanguage((int)GameLang.GB);
		}
	}

	static void CheckLanguage(Localization loc, GameLang lang, Dictionary<string, int> keys, Localization gb)
	{
		Regex placeholder = new Regex(@"\{(\d+)\}");
		foreach (KeyValuePair<string, int> key in keys)
		{
			string text;
			try { text = loc[key.Key]; }
			catch (KeyNotFoundException) { throw new Xunit.Sdk.XunitException(lang + " lacks " + key.Key); }
			Assert.False(string.IsNullOrWhiteSpace(text), lang + " " + key.Key);
			// Collects the distinct placeholder numbers, so repeating {0} is allowed.
			HashSet<string> used = new HashSet<string>(placeholder.Matches(text).Cast<Match>().Select(m => m.Groups[1].Value));
			// For a count of 2 the text must use exactly {0} and {1}; a {2} or a missing {1}
			// fails.
			Assert.True(used.SetEquals(Enumerable.Range(0, key.Value).Select(i => i.ToString())), lang + " " + key.Key + ": " + text);
			if (key.Value > 0)
				string.Format(text, new object[] { 1, 2 });
			// Keys starting with TN_ must read the same as in GB in every language.
			if (key.Key.StartsWith("TN_"))
				Assert.Equal(gb[key.Key], text);
		}
	}

	[Fact]
	public void ChangingTheLanguageChangesTheTextsAndIsRemembered()
	{
		Localization loc = Lang(GameLang.GB);
		string food = loc["I_0"];
		string help = loc.GetMessage("M_Help");
		loc.ChangeLanguage((int)GameLang.DE);
		Assert.Equal((int)GameLang.DE, Platform.LanguageID);
		Assert.NotEqual(food, loc["I_0"]);
		Assert.NotEqual(help, loc.GetMessage("M_Help"));
		Assert.Contains("\n", loc.GetMessage("M_Help"));
		// A new Localization starts in the language chosen last, here DE.
		Assert.Equal(loc["I_0"], new Localization()["I_0"]);
		loc.ChangeLanguage((int)GameLang.GB);
		Assert.Equal(food, loc["I_0"]);
	}
}
