// Stand-in for the Prime31 GameCenter plug-in, a sign-in and leaderboard service that is not rebuilt:
// no player is signed in, and what is reported is printed and goes nowhere.
using System;

public static class GameCenterBinding
{
    public static string playerAlias() { return null; }
    public static string playerIdentifier() { return null; }

    public static void reportScore(long score, string leaderboardId) { Console.WriteLine("GameCenter reportScore: " + score + " on " + leaderboardId); }
    public static void reportAchievement(string identifier, float percentComplete) { Console.WriteLine("GameCenter reportAchievement: " + identifier + " " + percentComplete + "%"); }
    public static void getAchievements() { Console.WriteLine("GameCenter getAchievements"); }
    public static void retrieveScoresForPlayerId(string playerId) { Console.WriteLine("GameCenter retrieveScoresForPlayerId: " + playerId); }
}

public class GameCenterScore
{
    public string playerId;
    public int rank;
    public long value;
}

public class GameCenterAchievement
{
    public string identifier;
    public bool completed;
}

public class GameCenterAchievementMetadata
{
}
