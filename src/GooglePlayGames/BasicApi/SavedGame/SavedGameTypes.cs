/*
 * Types for saved-game work: a conflict callback and resolver, resolution strategies, read
 * sources, and status codes for requests and selection UI.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Receives both conflicting versions, each as metadata plus raw bytes, and a resolver to
    /// choose between them.
    /// </summary>
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime,
        UseOriginal,
        UseUnmerged
    }

    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }

    public interface IConflictResolver
    {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }

    public enum SavedGameRequestStatus
    {
        /// <summary>
        /// Success is the only positive value; every error code is negative.
        /// </summary>
        Success = 1,
        TimeoutError = -1,
        InternalError = -2,
        AuthenticationError = -3,
        BadInputError = -4
    }

    public enum SelectUIStatus
    {
        /// <summary>
        /// The two non-error outcomes are positive, 1 and 2; errors run from -1 to -4.
        /// </summary>
        SavedGameSelected = 1,
        UserClosedUI = 2,
        InternalError = -1,
        TimeoutError = -2,
        AuthenticationError = -3,
        BadInputError = -4
    }
}
