/*
 * Gives each sound an integer slot. The values cover 0 to 12 with no repeats, and Finish holds 11,
 * after Slide and LeftRight.
 */
namespace Assets.Scripts.Common
{
    public static class Sounds
    {
        public static int LevelUp = 0;
        public static int Coins = 1;
        public static int GameOver = 2;
        public static int Dead = 3;
        public static int Live = 4;
        public static int Click = 5;
        public static int Jump = 6;
        public static int Ready = 7;
        public static int Go = 8;
        public static int Finish = 11;

        public static int Slide = 9;
        public static int LeftRight = 10;

        public static int Music = 12;
    }
}
