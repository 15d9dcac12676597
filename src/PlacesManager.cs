/*
 * Holds the world's list of places and the player's travel progress, and builds, saves and loads
 * the places. Places come either from SetDefaultPlaces followed by SetDefaultConnections, or from
 * LoadPlaces reading a stream in the format SavePlaces writes. SetDefaultConnections must run
 * after the places exist, because it looks up each endpoint by ID. CurrentPlace and GetTravelCost
 * reach the current player through the shared TraderManager. The visited and used-connection lists
 * are counters of distinct IDs and are not part of what SavePlaces writes.
 */
using System.Collections.Generic;
using System.IO;
using System.Globalization;
public class PlacesManager
{
    /// <summary>
    /// Null until LoadPlaces or SetDefaultPlaces runs. GetAllPlaces hands out this same list, so
    /// changes a caller makes to it show up here.
    /// </summary>
    private List<Place> places;
    public TraderManager traderManager;
    private static Dictionary<string, int> goods;

    /// <summary>
    /// Each list holds an ID at most once, because its Add method ignores repeats, so each count is
    /// a count of distinct IDs.
    /// </summary>
    private List<int> usedConnectionsIds = new List<int>();

    private List<int> visitedPortTowns = new List<int>();
    private List<int> visitedMines = new List<int>();
    public PlacesManager(TraderManager traderManager)
    {
        this.traderManager = traderManager;
    }

    public List<Place> GetAllPlaces()
    {
        return places;
    }

    /// <summary>
    /// Replaces any existing list. Reads an int count, then that many places parsed by
    /// Place.LoadPlace, which is the layout SavePlaces writes.
    /// </summary>
    public void LoadPlaces(BinaryReader br)
    {
        places = new List<Place>();
        int count = br.ReadInt32();

        for (int i = 0; i < count; i++)
        {
            Place place = Place.LoadPlace(br);
            places.Add(place);
        }
    }

    /// <summary>
    /// Each place writes its own connections.
    /// </summary>
    public void SavePlaces(BinaryWriter bw)
    {
        bw.Write(places.Count);

        for (int i = 0; i < places.Count; i++)
        {
            places[i].SavePlace(bw);
        }
    }

    public int GetUsedConnectionsCount()
    {
        return usedConnectionsIds.Count;
    }

    public int GetVisitedPortCount()
    {
        return visitedPortTowns.Count;
    }

    public int GetVisitedMinesCount()
    {
        return visitedMines.Count;
    }

    public void AddVisitedMine(int id)
    {
        if (!visitedMines.Contains(id))
        {
            visitedMines.Add(id);
        }
    }

    public void AddVisitedPort(int id)
    {
        if (!visitedPortTowns.Contains(id))
        {
            visitedPortTowns.Add(id);
        }
    }

    /// <summary>
    /// Per connection, writes distance, target ID and type as three ints after the count.
    /// </summary>
    private void WriteConnections(BinaryWriter writer, List<Connection> connections)
    {
        writer.Write(connections.Count);

        for (int i = 0; i < connections.Count; i++)
        {
            writer.Write(connections[i].distance);
            writer.Write(connections[i].targetID);
            writer.Write((int)connections[i].type);
        }
    }

    public void AddUsedConnection(int connectionId)
    {
        if (!usedConnectionsIds.Contains(connectionId))
        {
            usedConnectionsIds.Add(connectionId);
        }
    }

    /// <summary>
    /// Per connection, reads four ints after the count: distance, target ID, type and an ID that
    /// goes to the Connection constructor.
    /// </summary>
    private List<Connection> ReadConnections(BinaryReader reader)
    {
        List<Connection> result = new List<Connection>();

        int count = reader.ReadInt32();

        for (int i = 0; i < count; i++)
        {
            int distance = reader.ReadInt32();
            int targetID = reader.ReadInt32();
            int type = reader.ReadInt32();
            int id = reader.ReadInt32();
            result.Add(new Connection(distance, targetID, (PlaceConnectionType)type, id));
        }

        return result;
    }

    /// <summary>
    /// Linear search on each place's ID, not its list index. Returns null when nothing matches, and
    /// SetDefaultConnections uses the result without checking it.
    /// </summary>
    public Place getPlaceByID(int placeID)
    {
        for (int i = 0; i < places.Count; i++)
        {
            if (places[i].ID == placeID)
            {
                return places[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Each row is name, type text, a third field, two floats and a sixth field; the row index
    /// becomes the place ID. The floats are read with dot decimals, whatever the culture.
    /// </summary>
    public void SetDefaultPlaces(string[,] arr)
    {
        places = new List<Place>();

        for (int i = 0; i < arr.GetLength(0); i++)
        {
            places.Add(new Place(i, arr[i, 0],getPlaceTypeFromString(arr[i, 1]), float.Parse(arr[i, 3], CultureInfo.InvariantCulture),
                                                         float.Parse(arr[i, 4], CultureInfo.InvariantCulture), arr[i, 5], arr[i, 2]));
        }
    }

    /// <summary>
    /// Looked up afresh on every read from the current player's place ID. Null if no place has that
    /// ID.
    /// </summary>
    public Place CurrentPlace
    {
        get
        {
            return getPlaceByID(traderManager.CurrentPlayer.CurrentPlaceId);
        }
    }

    /// <summary>
    /// Columns 0 and 1 of each row are the two endpoints, and each endpoint gets a link toward the
    /// other. Both links carry the same column-2 value and column-3 type, and the row index becomes
    /// their shared connection ID, so both directions count as one connection.
    /// </summary>
    public void SetDefaultConnections()
    {
        int[,] arr = TraderGlobals.Instance.connections;
        for (int i = 0; i < arr.GetLength(0); i++)
        {
            getPlaceByID(arr[i, 0]).addConnection(arr[i, 2], arr[i, 1], (PlaceConnectionType)arr[i, 3],i);
            getPlaceByID(arr[i, 1]).addConnection(arr[i, 2], arr[i, 0], (PlaceConnectionType)arr[i, 3],i);
        }
    }

    public void ChangeAllGoodsPrices(int currentDay)
    {
        for (int i = 0; i < places.Count; i++)
        {
            places[i].ChangeAllGoodsPrices(currentDay);
        }
    }

    /// <summary>
    /// Cost grows with distance and party size: land costs 2 per unit of distance per person, and
    /// bridge and sea cost 6. For example, distance 5 by sea with 3 people gives 5*6*3 = 90.
    /// Returns -1 when start has no connection for end's ID or the type is none of these.
    /// </summary>
    public int GetTravelCost(Place start, Place end)
    {
        Connection connection = start.getConnectionByID(end.ID);

        if (connection != null)
        {
            switch (connection.type)
            {
                case PlaceConnectionType.Land:
                    return connection.distance * 2 * traderManager.CurrentPlayer.People;
                case PlaceConnectionType.Bridge:
                case PlaceConnectionType.Sea:
                    return connection.distance * 6 * traderManager.CurrentPlayer.People;
                default:
                    return -1;
            }
        }
        else
        {
            return -1;
        }


    }
    /// <summary>
    /// Maps the short type codes of the default place table. Any other text throws, which aborts
    /// SetDefaultPlaces.
    /// </summary>
    private PlaceType getPlaceTypeFromString(string name)
    {
        switch (name)
        {
            case "town":
                return PlaceType.City;
            case "vill":
                return PlaceType.Village;
            case "port":
                return PlaceType.Port;
            case "ruins":
                return PlaceType.Ruins;
            case "mine":
                return PlaceType.Mine;
            default:
                throw new System.InvalidOperationException("No place type returned!");
        }
    }
}
