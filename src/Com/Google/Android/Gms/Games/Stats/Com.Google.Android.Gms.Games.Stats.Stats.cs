using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games.Stats;
namespace Com.Google.Android.Gms.Games.Stats {
    /// <summary>
    /// <para>An interface for accessing a player's stats and related statistics from Google.</para>
    /// </summary>
    /// <java-name>
    /// com/google/android/gms/games/stats/Stats
    /// </java-name>
    public interface Stats {
        /// <summary>
        /// <para>Loads the player stats for the currently authenticated player.</para>
        /// </summary>
        /// <java-name>
        /// loadPlayerStats
        /// </java-name>
        global::Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(global::Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }
    /// <java-name>
    /// com/google/android/gms/games/stats/Stats$LoadPlayerStatsResult
    /// </java-name>
    public interface Stats_LoadPlayerStatsResult : global::Com.Google.Android.Gms.Common.Api.Result {
        /// <summary>
        /// <para>Retrieves the PlayerStats obejct if the GooglePlayGames status is GamesStatusCodes.STATUS_OK, otherwise returns null.</para>
        /// </summary>
        /// <returns>
        /// <para>A PlayerStats obejct.</para>
        /// </returns>
        /// <java-name>
        /// getPlayerStats
        /// </java-name>
        global::Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();
    }
}
