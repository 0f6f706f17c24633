/*
 * Player statistics contract in the shape of Google Play Games PlayerStats: session and purchase
 * counts, average session length, days since last played, session and spend percentiles, churn,
 * spend and high-spender probabilities, and total spend over the next 28 days.
 */
using Com.Google.Android.Gms.Common.Api;
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
        float getAverageSessionLength();
      
        float getChurnProbability();
      
        int getDaysSinceLastPlayed();
      
        int getNumberOfPurchases();
      
        int getNumberOfSessions();
      
        float getSessionPercentile();
      
        float getSpendPercentile();
      
        float getSpendProbability();

        float getHighSpenderProbability();

        float getTotalSpendNext28Days();
    }
}
