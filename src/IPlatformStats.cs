/*
 * Contract for one stat record: its StatType, string id, and int and long values.
 */
using GooglePlayGames.BasicApi;

public interface IPlatformStats 
{
    StatType statID { get; set; }
    string id { get; set; }
    int intValue { get; set; }    
    long longValue { get; set; }
}
