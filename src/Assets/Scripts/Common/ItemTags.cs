/*
 * Gathers the tag strings that game objects are compared against as static fields, each spelled
 * exactly like its field name. Keeping them here gives every caller the same spelling for each
 * tag.
 */
using UnityEngine;

namespace Assets.Scripts.Common
{
    public static class ItemTags
    {
        public static string GoldPointItem = "GoldPointItem";
        public static string SilverPointItem = "SilverPointItem";
        public static string EnemyItem = "EnemyItem";
        public static string LiveItem = "LiveItem";
        public static string FinishItem = "FinishItem";
        public static string Player = "Player";
        public static string Finish = "Finish";
        public static string GUI = "GUI";
        public static string MainCamera = "MainCamera";
        public static string Ground = "Ground";
        public static string EnemyGlobal = "EnemyGlobal";
        public static string CoinItem = "CoinItem";
        public static string LineLeft = "LineLeft";
        public static string LineMiddle = "LineMiddle";
        public static string LineRight = "LineRight";
        public static string RotateBlock = "RotateBlock";
        public static string Road = "Road";
    }
}
