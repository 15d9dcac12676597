/*
 * Tracks achievement progress as a status byte per entry, with one bit for finished and one for
 * shown, and a static flag tells callers whether any finished achievement is still unshown.
 * SetDefaults builds one entry per achievement listed in TraderGlobals. FinishAchievment marks an
 * entry finished, and GetFinishedAchievment hands out unshown entries one at a time, marking each
 * as shown. WriteAchievements and ReadAchievements store a count followed by id and status pairs,
 * and reading recomputes the static flag.
 */
using System.Collections.Generic;
using System.IO;

public class Achievements {

  /// <summary>
  /// Static, so it is shared by every Achievements instance; FinishAchievment sets it true, and it
  /// is recomputed after each hand-out and after loading.
  /// </summary>
  public static bool hasAchievmentToShow;
  private List<Achievement> achievments = new List<Achievement>();

  public Achievements() { }

  public Achievements.Achievement GetFinishedAchievment()
  {
    // Returns the first finished but unshown entry in list order, or null if there is none;
    // marking it shown first means the recomputed flag counts only the entries left over.
    for (int index = 0; index < this.achievments.Count; ++index)
    {
      if (this.achievments[index].Finished && !this.achievments[index].Shown)
      {
        this.achievments[index].SetFinishedAndShown();
        hasAchievmentToShow = this.HasAchievementToShow();
        return this.achievments[index];
      }
    }
    return null;
  }

  public void SetDefaults()
  {
    this.achievments = new List<Achievements.Achievement>();
    // Entry ids equal list indexes here, which FinishAchievment relies on when it indexes the list
    // by id.
    for (int index = 0; index < TraderGlobals.Instance.achievments.Length; ++index)
      this.achievments.Add(new Achievements.Achievement(index, 0));
  }

  private bool HasAchievementToShow()
  {
    for (int index = 0; index < this.achievments.Count; ++index)
    {
      if (!this.achievments[index].Shown && this.achievments[index].Finished)
        return true;
    }
    return false;
  }

  public void WriteAchievements(BinaryWriter writer)
  {
    writer.Write(this.achievments.Count);
    for (int index = 0; index < this.achievments.Count; ++index)
      this.achievments[index].WriteAchievement(writer);
  }

  public void ReadAchievements(BinaryReader reader)
  {
    this.achievments = new List<Achievements.Achievement>();
    // The count is read first to match WriteAchievements; ids come from the stream, so the list
    // index matches the id only if the saved list was in order.
    int count = reader.ReadInt32();
    for (int index = 0; index < count; ++index)
      this.achievments.Add(Achievements.Achievement.ReadAchievement(reader));
    hasAchievmentToShow = this.HasAchievementToShow();
  }

  public void FinishAchievment(int id)
  {
    // Entries already finished or shown are left alone, so the flag is not raised again for them.
    if (this.achievments[id].Finished || this.achievments[id].Shown)
      return;
    this.achievments[id].SetFinished();
    hasAchievmentToShow = true;
  }

  public class Achievement
  {
    /// <summary>
    /// The value 1 bit means shown and the value 2 bit means finished; for example, 2 is finished
    /// and waiting, and 3 is finished and shown.
    /// </summary>
    private byte status;
    private int id;

    public Achievement(int id, byte status)
    {
      this.id = id;
      this.status = status;
    }

    internal bool Shown
    {
      get
      {
        // status % 2 == 1 is the same test as checking the low bit.
        return this.status % 2 == 1;
      }
    }

    internal bool Finished
    {
      get
      {
        return (this.status & 2) == 2;
      }
    }

    public int ID
    {
      get
      {
        return this.id;
      }
    }

    public string Name
    {
      get
      {
        // Localized by the key "A_" plus the id; for example, id 4 looks up "A_4".
        return TraderManager.Instance.GetString(string.Format("A_{0}", this.id));
      }
    }

    public void SetFinished()
    {
      this.status |= 2;
    }

    public void SetFinishedAndShown()
    {
      // OR with 3 sets both bits at once and keeps any higher bits.
      this.status |= 3;
    }

    public void WriteAchievement(BinaryWriter writer)
    {
      writer.Write(this.id);
      writer.Write(this.status);
    }

    public static Achievements.Achievement ReadAchievement(BinaryReader reader)
    {
      return new Achievements.Achievement(reader.ReadInt32(), reader.ReadByte());
    }
  }
}
