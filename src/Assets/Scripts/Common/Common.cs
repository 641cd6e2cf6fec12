/*
 * Shared enumerations and string constants for control mode, game state, sound, player type,
 * difficulty and three-letter language codes. Members with no explicit value number on from the
 * one before them.
 */
namespace Assets.Scripts.Common
{
    public enum ControlTypes
    {
        Buttons = 0,
        TapScreen = 1
    }

    public enum GameState
    {
        NotStart = 0,
        /// <summary>
        /// Running and the later members count on from NotStart = 0, so Running is 1 and
        /// SelectLevel is 7.
        /// </summary>
        Running,
        Pause,
        EndLevel,
        GameOver,
        Settings,
        EndGame,
        SelectLevel,
    }

    public enum SoundMode
    {
        SoundOn = 0,
        SoundOff = 1
    }

    public enum PlayerTypes
    {
        Type1 = 0,
        Type2 = 1,
        Type3 = 2
    }

    public enum Difficulties
    {
        Easy = 0,
        Normal = 1,
        Hard = 2
    }

    public static class Languages
    {
        public const string Eng = "Eng";

        public const string Rus = "Rus";

        public const string Ger = "Ger";

        public const string Fra = "Fra";

        public const string Esp = "Esp";
    }
}
