/*
 * Holds mutable process-wide settings and shared objects in static fields, beside the constants
 * and enums the game uses to name modes, skills, menu options, tags, layers and speeds. Any code
 * may set the settings; MenuSelector, for example, reads IsSystemPromptDisplayed every frame to
 * hold menu input. Some enums are used by their numeric order elsewhere, so their members must not
 * be reordered.
 */
using InControl;

namespace HSGlobals
{
    public static class GameGlobals
    {
        /// <summary>
        /// Index of the local player; menus pass it to PlayerSettingManager to choose whose
        /// settings to show and save.
        /// </summary>
        public static int PlayerNumber = 0;
        public static GameEvent gameEvent = new GameEvent();

        public static bool AllowQAMode = false;
        public static bool AllowCRTMode = true;
        public static bool AllowOnlyFirst3Level = false;
        public static bool Demo_Game = false;
        public static bool RunFromTouch = false;
        public static bool IsSystemPromptDisplayed = false;

        // The confirm and back buttons; a platform that swaps them changes these two.
        public static InputControlType RemappedAction1 = InputControlType.Action1;
        /// <summary>
        /// MenuSelector copies both remapped controls into its Run and Back bindings when each
        /// panel builds its action set, so a change made later does not reach panels already
        /// started.
        /// </summary>
        public static InputControlType RemappedAction2 = InputControlType.Action2;

        public static BaseMedalAwards baseMedalAwards = new BaseMedalAwards();
        public static MedalManager medalManager = new MedalManager();

        // World units per second for each speed class.
        private static readonly float[] _speeds = { 300f, 450f, 600f, 800f, 1100f, 1600f };

        /// <summary>
        /// Returns seconds to cover the distance at the class's rate: 900 world units at Medium
        /// (450 per second) gives 2. The enum value is the array index, so every EnemySpeeds member
        /// needs a _speeds entry or the lookup throws.
        /// </summary>
        public static float ToDurationSpeed(this float distance, EnemySpeeds speed)
        {
            return distance / _speeds[(int)speed];
        }

        /// <summary>
        /// Time for a formation to cross the given width, the same sum as ToDurationSpeed.
        /// </summary>
        public static float ToFormationSpeed(float worldWidth, EnemySpeeds speed)
        {
            return worldWidth.ToDurationSpeed(speed);
        }

        public static class AvailableGameModes
        {
            /// <summary>
            /// Taken from the last member, so BossRun must stay the highest GameMode value.
            /// </summary>
            private const int Count = (int)GameMode.BossRun + 1;

            public static GameMode MoveLeft(GameMode mode)
            {
                // Adding Count before subtracting keeps the operand non-negative: Arcade (0) wraps
                // to (0 + 3 - 1) % 3 = 2, BossRun, not to -1.
                return (GameMode)(((int)mode + Count - 1) % Count);
            }

            public static GameMode MoveRight(GameMode mode)
            {
                // Wraps forward: BossRun (2) gives 3 % 3 = 0, Arcade.
                return (GameMode)(((int)mode + 1) % Count);
            }
        }

        public static class GameObjectTags
        {
            public const string Game = "Game";
            public const string HUD = "HUD";
            public const string MainCamera = "MainCamera";
            public const string Curtains = "Curtains";
            public const string Sentinel = "Sentinel";
            public const string Destroyer = "Destroyer";
            public const string SceneLight = "SceneLight";
            public const string GuideArrow = "GuideArrow";
            public const string MixerSidebar = "MixerSidebar";
            public const string LevelObject = "LevelObject";
            public const string AttackDirector = "AttackDirector";
            public const string SpiderDoors = "SpiderDoors";
            public const string CreditsSizedElement = "CreditsSizedElement";
            // An object name (GameObject.Find), not a tag.
            public const string HyperSentinelTitle = "HyperSentinelTitle";
        }

        public static class SortingLayers
        {
            public const string Foreground = "Foreground";
            public const string HUDElement = "HUDElement";
        }

        public static class GameLayers
        {
            public const int Default = 0;
            public const int HUD = 15;
        }

        // Resources folders; each ends in "/" so a prefab name can follow.
        public static class PrefabPaths
        {
            public const string PowerUps = "Prefabs/PowerUps/";
            public const string EnemyEffects = "Prefabs/EnemyEffects/";
            public const string Explosions = "Prefabs/Explosions/";
            public const string Mixer = "Prefabs/Mixer/";
        }

        // Horde is the survival mode.
        public enum GameMode
        {
            Arcade,
            Horde,
            BossRun
        }

        /// <summary>
        /// MissionRecords treats QALevels and every member after it as a QA skill with all levels
        /// unlocked, so a new playable skill belongs before QALevels.
        /// </summary>
        public enum SkillLevel
        {
            Normal,
            Hard,
            Retrogamer,
            QALevels,
            QALevelPlusInvincible
        }

        public enum MenuOptionType
        {
            Play,
            Mixer,
            Options,
            Tutorial,
            Profile,
            Leaderboards,
            Kickstarter,
            DLC,
            Quit,
            Graphics,
            Music,
            Sound,
            Controls,
            PauseControls,
            Credits,
            LevelSelect,
            GameMode,
            Skill,
            MissionPlay,
            Medals,
            MedalInfoMedalSelect1,
            MedalInfoMedalSelect2,
            MedalInfoMedalSelect3,
            MedalInfoMedalSelect4,
            MedalInfoMedalSelect5,
            MedalInfoLevelSelect,
            MixerLevel,
            MixerPlay,
            MixerShortCode
        }

        public enum PowerdroidTypes
        {
            None = 0,
            ArcStreamer,
            AstroMace,
            Buddy,
            DualBeam,
            DualLazer,
            PlasmaRifle
        }

        /// <summary>
        /// Each member's position picks the _speeds entry at the same index, from 300 for
        /// MediumSlow to 1600 for Rocket.
        /// </summary>
        public enum EnemySpeeds
        {
            MediumSlow,
            Medium,
            Fast,
            Rapid,
            Hyper,
            Rocket
        }

        public enum HorizontalDirection
        {
            Left,
            Right
        }

        public enum VerticalDirection
        {
            Up,
            Down
        }
    }
}
