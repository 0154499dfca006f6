/*
 * Reports a double progress value for an id, taking a bool callback.
 */
using System;

namespace GooglePlayGames {
    internal delegate void ReportProgress(string id,
        double progress,
        System.Action<bool> callback);
}
