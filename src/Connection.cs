/*
 * A one-way link from a place to a target place, holding the distance and link type, with binary
 * save and load. ReadConnection reads the id, distance, target and type in the order
 * SaveConnection writes them, then passes them to the constructor in its own parameter order.
 */
using System.IO;

public class Connection
{
  public int id;
  public int distance;
  public int targetID;
  public PlaceConnectionType type;

  public Connection(int distance, int targetID, PlaceConnectionType type, int id)
  {
    this.distance = distance;
    this.targetID = targetID;
    this.type = type;
    this.id = id;
  }

  public void SaveConnection(BinaryWriter bw)
  {
    bw.Write(id);
    bw.Write(distance);
    bw.Write(targetID);
    bw.Write((int)type);
  }

  public static Connection ReadConnection(BinaryReader br)
  {
    int id = br.ReadInt32();
    int distance = br.ReadInt32();
    int targetID = br.ReadInt32();
    PlaceConnectionType type = (PlaceConnectionType)br.ReadInt32();
    return new Connection(distance, targetID, type, id);
  }
}
