/*
 * Serializable record of one cup's id, points, rank, total points and rewards received.
 */
using System;

[Serializable]
public class CupData
{
    public string id;
    public int points;
    public int rank;
    public int totalPoints;
    public int rewardsReceived;
}
