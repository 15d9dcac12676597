/*
 * Tracks price offers, each on one good in one town and limited in time. An offer starts unused
 * and inactive, counts as running while active and within the global duration from its start day,
 * and is closed by SetUsed or UseSpecialOffer. GetAvailableOffers lists candidates outside a given
 * place, and GetActiveOffersForPlace lists the running ones at that place. The whole list is saved
 * and loaded in one fixed field order.
 */
using System;

using UnityEngine;

using Random = UnityEngine.Random;

using System.IO;
using System.Collections.Generic;

public class SpecialOffer {
    public int townId;
    public Goods good;
    /// <summary>
    /// Direction of the price change, true for up; import sets it when the UpDown column is 1.
    /// </summary>
    public bool up;
    public bool used;
    public bool active;
    /// <summary>
    /// Day the offer began. It stays -1 unless the six-argument constructor or other code sets it.
    /// </summary>
    public int start = -1;

    public SpecialOffer(int townId, Goods good, bool up)
    {
        this.townId = townId;
        this.good = good;
        this.up = up;
        used = false;
        active = false;
    }

    public SpecialOffer(int townId, Goods good, bool up, bool used, bool active)
    {
        this.townId = townId;
        this.good = good;
        this.up = up;
        this.used = used;
        this.active = active;
    }

    public SpecialOffer(int townId, Goods good, bool up, bool used, bool active, int start)
    {
        this.townId = townId;
        this.good = good;
        this.up = up;
        this.used = used;
        this.active = active;
        this.start = start;
    }

    /// <summary>
    /// Has the same effect as SpecialOffers.UseSpecialOffer.
    /// </summary>
    public void SetUsed()
    {
        active = false;
        used = true;
    }

}

public class SpecialOffers {

    /// <summary>
    /// Null until ImportSpecialOffers or LoadSpecialOffers runs.
    /// </summary>
    public List<SpecialOffer> specialOffers;

	public SpecialOffers()
    {
    }

    public void ImportSpecialOffers(int[,] offers)
    {
        specialOffers = new List<SpecialOffer>();
        for (int i = 0; i < offers.GetLength(0); i++)
        {
            specialOffers.Add(new SpecialOffer(offers[i, (int)SpecialOfferArr.Town], (Goods)offers[i,(int)SpecialOfferArr.Good], offers[i, (int)SpecialOfferArr.UpDown] == 1 ? true : false));
        }
    }

    /// <summary>
    /// The field order differs from the constructor order; LoadSpecialOffers reads active, good,
    /// town, up, used and start to match it.
    /// </summary>
    public void SaveSpecialOffers(BinaryWriter bw)
    {
        bw.Write(specialOffers.Count);
        for (int i = 0; i < specialOffers.Count; i++)
        {
            bw.Write(specialOffers[i].active);
            bw.Write((int)specialOffers[i].good);
            bw.Write(specialOffers[i].townId);
            bw.Write(specialOffers[i].up);
            bw.Write(specialOffers[i].used);
            bw.Write(specialOffers[i].start);
        }
    }

    public void LoadSpecialOffers(BinaryReader br)
    {
        specialOffers = new List<SpecialOffer>();
        int count = br.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            bool active = br.ReadBoolean();
            Goods good = (Goods)br.ReadInt32();
            int townId = br.ReadInt32();
            bool up = br.ReadBoolean();
            bool used = br.ReadBoolean();
            int start = br.ReadInt32();
            specialOffers.Add(new SpecialOffer(townId, good, up, used, active, start));
        }
    }

    public void UseSpecialOffer(SpecialOffer offer)
    {
        offer.used = true;
        offer.active = false;
    }

    /// <summary>
    /// Looks up by list index, not by townId.
    /// </summary>
    public SpecialOffer GetOfferById(int id)
    {
        return specialOffers[id];
    }

    /// <summary>
    /// Still running means the current day is at most start plus OFFER_DURATION. For example, with
    /// a duration of 10 and a start of 40, the offer is listed through day 50 and dropped from day
    /// 51. Expired offers keep their active flag; they are only filtered out here.
    /// </summary>
    public List<SpecialOffer> GetActiveOffersForPlace(Place place)
    {
        List<SpecialOffer> res = new List<SpecialOffer>();
        for (int i = 0; i < specialOffers.Count; i++)
        {
            if (specialOffers[i].townId == place.ID
                && specialOffers[i].active
                && TraderManager.Instance.CurrentPlayer.Day - TraderGlobals.Instance.OFFER_DURATION <= specialOffers[i].start) 
            {
                res.Add(specialOffers[i]);
            }
        }
        return res;
    }

    /// <summary>
    /// Returns offers for other towns that have never been used and are not running.
    /// </summary>
    public List<SpecialOffer> GetAvailableOffers(Place p)
    {
        List<SpecialOffer> offers = new List<SpecialOffer>();
        for (int i = 0; i < specialOffers.Count; i++)
        {
            if (p.ID != specialOffers[i].townId && !specialOffers[i].used && !specialOffers[i].active)
            {
                offers.Add(specialOffers[i]);
            }
        }
        return offers;
    }
}
