/*
 * Loads or updates saved state bytes by integer slot, reporting through an OnStateLoadedListener.
 */
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.Native
{
    internal interface AppStateClient
    {
        void LoadState(int slot, OnStateLoadedListener listener);
        void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
    }
}
