/*
 * Reports progress for an id, then calls back with a bool result.
 */
using System;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
