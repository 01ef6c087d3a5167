using Com.Google.Android.Gms.Games.Stats;
namespace Com.Google.Android.Gms.Games.Stats {
    /// <summary>
    /// <para>Stats for a single Player.</para>
    /// </summary>
    /// <java-name>
    /// com/google/android/gms/games/stats/PlayerStats
    /// </java-name>
    public interface PlayerStats {
        /// <summary>
        /// <para>Gets the average number of seconds spent per Session of gameplay, according to Google Play Games. The session length is undefined if getNumberOfSessions returns a value of 1 or less.</para>
        /// </summary>
        /// <returns>
        /// <para>The average number of seconds per session.</para>
        /// </returns>
        /// <java-name>
        /// getAverageSessionLength
        /// </java-name>
        float getAverageSessionLength();
        /// <summary>
        /// <para>Gets the Player Churn Probability Indicator.</para><para>Value range is [0.0, 1.0], or -1.0.</para>
        /// </summary>
        /// <java-name>
        /// getChurnProbability
        /// </java-name>
        float getChurnProbability();
        /// <summary>
        /// <para>Gets the number of days since the last Play Session, according to Google Play Games.</para>
        /// </summary>
        /// <returns>
        /// <para>The number of days since the Player last played.</para>
        /// </returns>
        /// <java-name>
        /// getDaysSinceLastPlayed
        /// </java-name>
        int getDaysSinceLastPlayed();
        /// <summary>
        /// <para>Gets the number of in-app purchases a Player makes within a time frame.</para>
        /// </summary>
        /// <returns>
        /// <para>The player's number of purchases.</para>
        /// </returns>
        /// <java-name>
        /// getNumberOfPurchases
        /// </java-name>
        int getNumberOfPurchases();
        /// <summary>
        /// <para>Gets the number of times the Player played this game (sessions).</para>
        /// </summary>
        /// <returns>
        /// <para>The player's number of game sessions.</para>
        /// </returns>
        /// <java-name>
        /// getNumberOfSessions
        /// </java-name>
        int getNumberOfSessions();
        /// <summary>
        /// <para>Gets the Percentile of number of sessions in this game.</para><para>Value range is [0.0, 1.0], or -1.0.</para>
        /// </summary>
        /// <java-name>
        /// getSessionPercentile
        /// </java-name>
        float getSessionPercentile();
        /// <summary>
        /// <para>Gets the Percentile of the amount of money spent in this game.</para><para>Value range is [0.0, 1.0], or -1.0.</para>
        /// </summary>
        /// <java-name>
        /// getSpendPercentile
        /// </java-name>
        float getSpendPercentile();
        /// <summary>
        /// <para>Gets the Player Spend Probability Indicator: how likely a user will spend money in the next 7 days. Value range is [0.0, 1.0], or -1.0.</para>
        /// </summary>
        /// <java-name>
        /// getSpendProbability
        /// </java-name>
        float getSpendProbability();
        /// <summary>
        /// <para>Gets the Player High Spender Probability Indicator: how likely a user is to spend a high amount of money.<para>Value range is [0.0, 1.0], or -1.0.</para></para>
        /// </summary>
        /// <java-name>
        /// getHighSpenderProbability
        /// </java-name>
        float getHighSpenderProbability();
        /// <summary>
        /// <para>Gets the Total Spend in Next 28 Days: the predicted amount of money the user will spend in the next 28 days.</para><para>Value is >= 0, or -1.0.</para>
        /// </summary>
        /// <java-name>
        /// getTotalSpendNext28Days
        /// </java-name>
        float getTotalSpendNext28Days();
    }
}
