/// <summary>
/// String identifiers for point and level achievements and for one leaderboard per difficulty:
/// easy, normal and hard. They are compile-time constants, so each caller embeds the value at build
/// time, and changing one means rebuilding every assembly that reads it.
/// </summary>
public static class GameConstants
{
    public const string achievement_points_1000 = "ACHIEVEMENT_POINTS_1000_ID";
    public const string leaderboard_leader_board_normal = "LEADERBOARD_NORMAL_ID";
    public const string achievement_level_20 = "ACHIEVEMENT_LEVEL_20_ID";
    public const string achievement_level_100 = "ACHIEVEMENT_LEVEL_100_ID";
    public const string achievement_points_300 = "ACHIEVEMENT_POINTS_300_ID";
    public const string achievement_level_10 = "ACHIEVEMENT_LEVEL_10_ID";
    public const string achievement_points_50 = "ACHIEVEMENT_POINTS_50_ID";
    public const string leaderboard_leader_board_hard = "LEADERBOARD_HARD_ID";
    public const string achievement_points_500 = "ACHIEVEMENT_POINTS_500_ID";
    public const string leaderboard_leader_board_easy = "LEADERBOARD_EASY_ID";
    public const string achievement_level_15 = "ACHIEVEMENT_LEVEL_15_ID";
    public const string achievement_points_200 = "ACHIEVEMENT_POINTS_200_ID";
    public const string achievement_points_100 = "ACHIEVEMENT_POINTS_100_ID";
    public const string achievement_level_50 = "ACHIEVEMENT_LEVEL_50_ID";
}
