/*
 * Holds one player's state (carts, cash, party size, day, goods bag and several counters) and the
 * rules that tie them together. Capacity is carts times the global per-cart capacity. Load weights
 * each good's quantity by its weight in the global goods table, and CanTakeLoad, CanSellCarts and
 * AvailableLoad compare the two. AddCash raises CashChanged and can grant achievements or end the
 * game through the TraderManager singleton. WritePlayer and ReadPlayer share one field order.
 */
using System;
using System.IO;

using UnityEngine;

using Random = UnityEngine.Random;

public class Player
{
    private int carts;
    private int cash;
    private int people;
    private int day;
    private int maps;
    private int level;
    /// <summary>
    /// Eleven goods rows by three columns, indexed by the Bag values Qty, PriceSum and AvgPrice.
    /// </summary>
    private int[,] bag = new int[11,3];
    private int lastSearch;
    private int currentPlace;
    /// <summary>
    /// Awards achievements at exactly 5 and 10 in IncrementAchDays; nothing in this class resets
    /// it.
    /// </summary>
    private int achDays;   //Counter of travel days
    private int jumps;
    private int noMoney; //Counter days with zero money


    /// <summary>
    /// A new game starts with one cart, 300 cash, one person and two diamonds, at place ID 2, with
    /// jumps at 10 and lastSearch at -1.
    /// </summary>
    public Player() 
    {
        carts = 1;
        cash = 300;
        people = 1;
        day = 0;
        maps = 0;
        level = 0;
        bag[(int)Goods.Diamonds, (int)Bag.Qty] = 2;
        lastSearch = -1;
        currentPlace = 2;
        jumps = 10;
    }

    /// <summary>
    /// Only ReadPlayer calls this. It keeps the given bag array as is, and the caller sets noMoney
    /// afterwards.
    /// </summary>
    private Player(int carts, int cash, int people, int day, int maps, int level, int[,] bag, int lastSearch, int currentPlace, int achDays, int jumps)
    {
        this.carts = carts;
        this.cash = cash;
        this.people = people;
        this.day = day;
        this.maps = maps;
        this.level = level;
        this.bag = bag;
        this.lastSearch = lastSearch;
        this.currentPlace = currentPlace;
        this.achDays = achDays;
        this.jumps = jumps;
    }

    public event CashChangedEventHandler CashChanged;

    public int Carts
    {
        get { return carts; }
    }

    public void AddCarts(int n)
    {
        carts += n;
    }

    /// <summary>
    /// Clamped so at least one cart remains, however many are removed.
    /// </summary>
    public void RemoveCarts(int n)
    {
        carts -= n;
        carts = Mathf.Clamp(carts, 1, Int32.MaxValue);
    }
    /// <summary>
    /// Selling must leave at least one cart and enough capacity for the current load. For example,
    /// with 3 carts, a capacity of 100 per cart and a load of 150, selling 1 leaves 200 and passes,
    /// while selling 2 leaves 100, which is less than 150, and fails.
    /// </summary>
    public bool CanSellCarts(int qty)
    {
        if (qty >= Carts)
        {
            return false;
        }
        if ((Carts - qty) * TraderGlobals.Instance.ONE_CART_CAP < Load)
        {
            return false;
        }
        return true;
    }
    public int Cash
    {
        get { return cash; }
    }

    /// <summary>
    /// Checks for subscribers first, because invoking a null event would throw.
    /// </summary>
    protected void OnCashChanged(int cash, int delta)
    {
        if (this.CashChanged != null)
        {
            this.CashChanged(cash,delta);
        }
    }

    /// <summary>
    /// Raises CashChanged before the checks, so listeners see the new total even if the game ends
    /// during this call. Reaching 150000 grants one achievement. Reaching the WIN title's threshold
    /// ends the game, with a further achievement if the day is 1500 or less. Both checks run again
    /// on every later addition while cash stays above them.
    /// </summary>
    public void AddCash(int n)
    {
        cash += n;
        OnCashChanged(cash, n);
        if (cash >= 150000)
        {
            TraderManager.Instance.FinishAchievment((int)AchievementID.BigGun);
        }
        if (cash >= TraderGlobals.Instance.titleReq[(int)PlayerTitle.WIN])
        {
            if (day <= 1500)
            {
                TraderManager.Instance.FinishAchievment((int)AchievementID.QuickTrade);
            }
            TraderManager.Instance.EndGame();
        }
    }

    /// <summary>
    /// Has no floor, so cash can go negative. The event reports the delta as -n.
    /// </summary>
    public void RemoveCash(int n)
    {
        cash -= n;
        OnCashChanged(cash, -n);
    }

    public int People
    {
        get { return people; }
    }

    public void AddPeople(int n)
    {
        people += n;
    }

    /// <summary>
    /// Clamped to at least one person, so the party-size factor in travel cost stays positive.
    /// </summary>
    public void RemovePeople(int n)
    {
        people -= n;
        people = Mathf.Clamp(people, 1, Int32.MaxValue);
    }

    public int Day
    {
        get { return day; }
    }

    public void AddDay(int n)
    {
        day += n;
    }

    public int Maps
    {
        get { return maps; }
    }

    public void AddMaps(int n)
    {
        maps += n;
    }

    public void RemoveMaps(int n)
    {
        maps -= n;
    }

    public int Level
    {
        get { return level; }
    }

    /// <summary>
    /// Scans every title and keeps the last index whose cash requirement is met, so with ascending
    /// requirements this is the highest title reached. Returns 0 when none is met, and leaves the
    /// level field unchanged.
    /// </summary>
    public int CountCurrentLevel() {
        int result = 0;
        for (int i = 0; i < TraderGlobals.Instance.titleReq.Length; i++)
        {
            if (this.cash >= TraderGlobals.Instance.titleReq[i])
                result = i;
        }
        return result;
    }

    public void SetLevel(int n)
    {
        level = n;
    }

    public int GetQuantityOf(Goods g)
    {
        return bag[(int)g, (int)Bag.Qty];
    }

    public int GetAveragePriceOf(Goods g)
    {
        return bag[(int)g, (int)Bag.AvgPrice];
    }

    public int GetMaximumLoad()
    {
        return carts * TraderGlobals.Instance.ONE_CART_CAP;
    }

    public void ResetAveragePrice(Goods g)
    {
        bag[(int)g, (int)Bag.AvgPrice] = 0;
    }

    /// <summary>
    /// Removing the held amount or more sets the quantity to zero. PriceSum and AvgPrice are left
    /// as they were.
    /// </summary>
    public void RemoveGoodsFromBag(Goods g, int qty)
    {
        if (GetQuantityOf(g) <= qty) {
            bag[(int)g, (int)Bag.Qty] = 0;
        } else {
            bag[(int)g, (int)Bag.Qty] -= qty;
        }
    }

    /// <summary>
    /// Keeps a weighted average price using integer division. For example, 10 held at 20 plus 5
    /// bought at 32 gives a total of 200 + 160 = 360 over 15, an average of 24. A zero qty returns
    /// early, which also avoids dividing by zero on an empty row.
    /// </summary>
    public void AddGoods(Goods g, int price, int qty)
    {
        if (qty == 0)
        {
            return;
        }
        int total = (bag[(int)g, (int)Bag.Qty] * bag[(int)g, (int)Bag.AvgPrice]) + (price * qty);
        bag[(int)g, (int)Bag.Qty] += qty;
        bag[(int)g, (int)Bag.PriceSum] += qty * price;
        bag[(int)g, (int)Bag.AvgPrice] = total / bag[(int)g, (int)Bag.Qty];
    }

    public int LastSearch
    {
        get { return lastSearch; }
        set { lastSearch = value; }
    }

    public int CurrentPlaceId
    {
        get { return currentPlace; }
        set { currentPlace = value; }
    }

    public int AmountOfDiamonds
    {
        get
        {
            return GetQuantityOf(Goods.Diamonds);
        }
    }

    public int Jumps 
    {
        get { return jumps; }
    }

    public void AddJump() 
    {
        jumps += 1;
    }

    public void ResetJumps()
    {
        jumps = 0;
    }

    public int NoMoney
    {
        get { return noMoney; }
    }

    public void AddNoMoney()
    {
        noMoney += 1;
    }

    public void ResetNoMoney()
    {
        noMoney = 0;
    }

    public void IncrementAchDays()
    {
        achDays++;
        if (achDays == 5)
        {
            TraderManager.Instance.FinishAchievment((int)AchievementID.PlayFor5ConsecutiveDays);
        }
        else if (achDays == 10)
        {
            TraderManager.Instance.FinishAchievment((int)AchievementID.ExtraPersistence);
        }
    }

    /// <summary>
    /// Recomputed on every read over all bag rows, each quantity times that good's weight.
    /// </summary>
    public int Load
    {
        get
        {
            int load = 0;
            for (int i = 0; i < bag.GetLength(0); i++)
            {
                load += GetQuantityOf((Goods)i) * TraderGlobals.Instance.goods[i, (int)GoodsArr.Weight];
            }
            return load;
        }
    }

    public int AvailableLoad
    {
        get
        {
            return (Carts * TraderGlobals.Instance.ONE_CART_CAP) - Load;
        }
    }

    public bool CanTakeLoad(Goods g, int qty)
    {
        return ((qty * TraderGlobals.Instance.goods[(int)g, (int)GoodsArr.Weight]) + Load <= carts * TraderGlobals.Instance.ONE_CART_CAP);
    }

    public int ValueOfCashAndBag
    {
        get
        {
            return Cash + BagValue;
        }
    }

    /// <summary>
    /// Sums only the rows before Diamonds in the Goods order, valued at the average purchase price
    /// rather than any market price.
    /// </summary>
    public int BagValue
    {
        get
        {
            int result = 0;
            for (int i = 0; i < (int)Goods.Diamonds; i++)
            {
                result += GetAveragePriceOf((Goods)i) * GetQuantityOf((Goods)i);
            }
            return result;
        }
    }

    /// <summary>
    /// Order: six ints, the bag row count, three ints per row, then lastSearch, currentPlace,
    /// achDays, jumps and noMoney. ReadPlayer reads them back in the same order.
    /// </summary>
    public void WritePlayer(BinaryWriter writer)
    {
        writer.Write(carts);
        writer.Write(cash);
        writer.Write(people);
        writer.Write(day);
        writer.Write(maps);
        writer.Write(level);
        writer.Write(bag.GetLength(0));
        for (int i = 0; i < bag.GetLength(0); i++)
        {
            writer.Write(bag[i, (int)Bag.Qty]);
            writer.Write(bag[i, (int)Bag.PriceSum]);
            writer.Write(bag[i, (int)Bag.AvgPrice]);
        }
        writer.Write(lastSearch);
        writer.Write(currentPlace);
        writer.Write(achDays);
        writer.Write(jumps);
        writer.Write(noMoney);
    }

    public static Player ReadPlayer(BinaryReader reader)
    {
        int carts = reader.ReadInt32();
        int cash = reader.ReadInt32();
        int people = reader.ReadInt32();
        int day = reader.ReadInt32();
        int maps = reader.ReadInt32();
        int level = reader.ReadInt32();
        int bagLength = reader.ReadInt32();
        // Always allocates eleven rows; the saved row count only decides how many of them get
        // filled.
        int[,] bag = new int[11, 3];
        for (int i = 0; i < bagLength; i++)
        {
            bag[i, (int)Bag.Qty] = reader.ReadInt32();
            bag[i, (int)Bag.PriceSum] = reader.ReadInt32();
            bag[i, (int)Bag.AvgPrice] = reader.ReadInt32();
        }
        int lastSearch = reader.ReadInt32();
        int currentPlace = reader.ReadInt32();
        int achDays = reader.ReadInt32();
        int jumps = reader.ReadInt32();
        int noMoney = reader.ReadInt32();
        Player player = new Player(carts, cash, people, day, maps, level, bag, lastSearch, currentPlace, achDays,jumps);
        player.noMoney = noMoney;
        return player;
    }
}
