/// <summary>
/// Groups the game's fixed values into nested static classes: identifiers and string keys for app
/// config, game start and end reasons, analytics fields, stored data, UI events, screens and store
/// products, plus layout numbers, timings, a score value and resource paths. Most are const, so
/// each use is compiled into the calling code, while AppConfig, GameStartType and GameEndType hold
/// static readonly fields read at run time. Several classes reuse the same strings, so changing one
/// value leaves its twins elsewhere unchanged.
/// </summary>
public static class Constants
{
    /// <summary>
    /// APPLICATION_ID is passed both to GGApp.Init in GameServices and to the analytics context in
    /// ContextInitializer, so the two always see the same value.
    /// </summary>
    public static class AppConfig
    {
        public static readonly string APPLICATION_ID = "painttowera";
        public static readonly string PLATFORM_STRING = "android";
    }

    /// <summary>
    /// Both strings equal Event.NEWGAME and Event.MIDGAME; they are separate fields, so keep them
    /// matching by hand where the two must agree.
    /// </summary>
    public static class GameStartType
    {
        public static readonly string NEW_GAME = "newg";
        public static readonly string LOAD_GAME = "midg";
    }

    /// <summary>
    /// Level-mode variants add a "level_" prefix to END_GAME and RESTART; BACK_TO_MENU and
    /// BACKGROUND have no level form.
    /// </summary>
    public static class GameEndType
    {
        public static readonly string END_GAME = "endgame";
        public static readonly string LEVEL_END_GAME = "level_endgame";
        public static readonly string RESTART = "restart";
        public static readonly string LEVEL_RESTART = "level_restart";
        public static readonly string BACK_TO_MENU = "backtomenu";
        public static readonly string BACKGROUND = "background";
    }

    /// <summary>
    /// HIGHSCORE and DURATION hold the same strings as DBKeys.HIGH_SCORE and DBKeys.DURATION_KEY,
    /// and RESTART matches Event.RESTART and GameEndType.RESTART, so a search by value finds uses
    /// spread over several classes.
    /// </summary>
    public static class Analytics
    {
        public const string START = "start";
        public const string RESTART = "restart";
        public const string ENDGAME = "endgame";
        public const string TUTORIAL_FUNNEL = "tutorial_funnel";
        public const string HIGHSCORE = "highscore";
        public const string UI = "ui";
        public const string TYPE = "type";
        public const string SCREEN = "screen";
        public const string MS_TIMESTAMP = "ms_timestamp";
        public const string STEP = "step";
        public const string DURATION = "duration";
    }

    /// <summary>
    /// BUBBLE_REMOVE_DURATION is fifteen times REMOVE_DURATION, 3.0 against 0.2.
    /// </summary>
    public static class Animation
    {
        public const float REMOVE_DURATION = 0.2f;
        public const float BUBBLE_REMOVE_DURATION = 3.0f;
    }

    /// <summary>
    /// Key strings follow no single pattern: most are lowercase words run together, TOWER holds
    /// "board", and SCORE_MULTIPLIER and the three RV_ keys are camelCase, so take a key from here
    /// instead of deriving it from a field name.
    /// </summary>
    public static class DBKeys
    {
        public const string SCORE = "score";
        public const string HIGH_SCORE = "highscore";
        public const string SPECIAL_SCORE = "specialscore";
        public const string TUTORIAL_COMPLETED = "tutorial";
        public const string GAME_INDEX = "gameindex";
        public const string SINGLE_MODE_GAME_INDEX = "singlemodegameindex";
        public const string TUTORIAL_INDEX = "tutorialindex";
        public const string TEMP_SCORE = "tempscore";
        public const string SAVE_GAME = "savegame";
        public const string SAVE_ANALYTICS = "saveanalytics";
        public const string DURATION_KEY = "duration";
        public const string GAME_ENDED = "gameended";
        public const string TOWER = "board";
        public const string REWARD_TOWER = "rewardtower";

        // Level Mode
        public const string LEVELS = "levels";
        public const string LAST_LEVEL = "lastlevelid";

        // Theme 
        public const string THEME_ID = "themeid";

        //Stats
        public const string PIECE_COUNT = "piececount";
        public const string SCORE_MULTIPLIER = "scoreMultiplier";

        // AB Test
        public const string RV_SHOWED_IN_GAME_INDEX = "rewardedVideoShowedInGameIndex";
        public const string RV_SHOWED_IN_LEVEL_GAME_INDEX = "rewardedVideoShowedInLevelGameIndex";
        public const string RV_SHOWED_FOR_SCORE_IN_GAME_INDEX = "rewardedVideoShowedForScoreInGameIndex";

        public const string POWER_UP = "powerup";
        public const string REWARD_POWER_UP = "rewardpowerup";

        public const string REMOVE_ADS = "removeads";
        public const string REVENUE_CHEATER = "revenuecheater";

        // Starter Pack
        public const string SP_OFFERED = "starterpackoffered";
        public const string CAN_OFFER_SP = "canofferstarterpack";
        public const string SP_TIMESTAMP = "starterpacktimestamp";

        public const string IS_APP_RATED = "isapprated";
    }

    /// <summary>
    /// Several values repeat strings from other classes: NEWGAME and MIDGAME match GameStartType,
    /// RESTART matches Analytics and GameEndType, and TUTORIAL holds the same "tutorial" as
    /// DBKeys.TUTORIAL_COMPLETED.
    /// </summary>
    public static class Event
    {
        public const string NEWGAME = "newg";
        public const string MIDGAME = "midg";
        public const string LOSE = "lose";
        public const string LEAVE = "leave";
        public const string CLOSE = "close";

        public const string PLAY = "play";
        public const string RATING = "rating";
        public const string INFO = "info";
        public const string PRIVACY_SETTINGS = "privacy_settings";
        public const string SOUND_ON = "sound_on";
        public const string SOUND_OFF = "sound_off";
        public const string MUSIC_ON = "music_on";
        public const string MUSIC_OFF = "music_off";
        public const string SETTINGS = "settings";
        public const string PAUSE = "pause";
        public const string HOME = "home";
        public const string RESTART = "restart";
        public const string RESUME = "resume";
        public const string ABOUT = "about";
        public const string TUTORIAL = "tutorial";
        public const string THEME_CHANGE = "theme_change";
        public const string REWARDED_VIDEO = "rewarded_video";
        public const string YES = "yes";
        public const string NO = "no";
        public const string CONTACT = "contact";

        // Level Mode
        public const string LEVEL = "level";

        public const string RESPIN = "respin";
        public const string HAMMER = "hammer";
        public const string FREEZE = "freeze";

        public const string REMOVE_ADS = "remove_ads";
        public const string RESTORE_PURCHASE = "restore_purchase";
        public const string STARTER_PACK = "starter_pack";

        public const string MULTIPLIER = "multiplier";
        public const string SECOND_CHANCE = "second_chance";

        public const string CLICK = "click";
        public const string APPEAR = "appear";
        public const string DISMISS = "dismiss";
        public const string SUCCESS = "success";
    }

    public static class Gameplay
    {
        /// <summary>
        /// Five columns by three rows give 15 input tiles; at size 2 with zero spacing a row spans
        /// 10 and a column 6. Shadow tiles below are size 1, half the input tile.
        /// </summary>
        public const int INPUT_AREA_COLUMNS = 5;
        public const int INPUT_AREA_ROWS = 3;
        public const float INPUT_AREA_TILE_SIZE = 2f;
        public const float INPUT_AREA_TILE_SPACING = 0.0f;
        public const float INPUT_AREA_CENTER_X = 0f;
        public const float INPUT_AREA_CENTER_Y = -10f;

        public const float SHADOW_TILE_SIZE = 1f;
        public const float SHADOW_TILE_SPACING = 0f;
        public const float SHADOW_CENTER_X = 0;
        public const float SHADOW_CENTER_Y = -3.4f;

        /// <summary>
        /// GAME_BASE_Y sits 2 above BASE_Y.
        /// </summary>
        public const float BASE_Y = 11f;
        public const float GAME_BASE_Y = 13f;

        public const float LINE_Y = -1.9f;
        /// <summary>
        /// BubbleController compares this with the bubble's y minus the main camera's y, not with
        /// an absolute y; a bubble 17 or more above the camera has its entity destroyed.
        /// </summary>
        public const float STATIC_Y_LIMIT = 17f;
        /// <summary>
        /// Lies 5 above STATIC_Y_LIMIT.
        /// </summary>
        public const float REMOVE_Y_LIMIT = 22f;

        public const int PIECE_COUNT_LIMIT = 11;
        public const float LINE_SPACING = 10f;
        public const float TOWER_HEIGHT_LIMIT = 5.88f;
        
        // Level Mode
        public const int LEVEL_COUNT = 100;
        /// <summary>
        /// AudioUtil.GetLinePassed has distinct clips for star counts 1 to 3, the same as this
        /// value; if it were raised, higher counts would all get "linepassed3".
        /// </summary>
        public const int LEVEL_STAR = 3;
    }

    /// <summary>
    /// Every PATH ends in a segment equal to its NAME, so change both strings of a pair together
    /// when renaming.
    /// </summary>
    public static class PoolObject
    {
        public const string TILE_PATH = "Game/Piece/Tile";
        public const string TILE_NAME = "Tile";

        public const string PIECE_RB_PATH = "Game/Piece/PieceRB2D";
        public const string PIECE_RB_NAME = "PieceRB2D";

        public const string TOWER_PIECES_PATH = "Game/Tower/TowerPieces";
        public const string TOWER_PIECES_NAME = "TowerPieces";

        public const string TOWER_PATH = "Game/Tower/Tower";
        public const string TOWER_NAME = "Tower";

        public const string BASE_PATH = "Game/Tower/Base";
        public const string BASE_NAME = "Base";

        public const string GAME_BASE_PATH = "Game/Tower/GameBase";
        public const string GAME_BASE_NAME = "GameBase";

        public const string INPUT_TILE_PATH = "Game/Tower/InputTile";
        public const string INPUT_TILE_NAME = "InputTile";

        public const string SHADOW_INPUT_TILE_PATH = "Game/Tower/ShadowInputTile";
        public const string SHADOW_INPUT_TILE_NAME = "ShadowInputTile";

        public const string BORDER_PATH = "Game/Tower/Border";
        public const string BORDER_NAME = "Border";

        public const string LINE_PATH = "Game/Tower/Line";
        public const string LINE_NAME = "Line";

        public const string EMPTY_LINE_PATH = "Game/Tower/EmptyLine";
        public const string EMPTY_LINE_NAME = "EmptyLine";

        public const string CROWN_PATH = "Game/Extras/Crown";
        public const string CROWN_NAME = "Crown";

        public const string STAR_PATH = "Game/Extras/Star";
        public const string STAR_NAME = "Star";

        public const string BUBBLE_PATH = "Game/Extras/Bubble";
        public const string BUBBLE_NAME = "Bubble";

        public const string POWERUP_BUBBLE_PATH = "Game/Extras/PowerupBubble";
        public const string POWERUP_BUBBLE_NAME = "PowerupBubble";

        public const string PARTICLE_PATH = "Game/Effects/ParticleMatch";
        public const string PARTICLE_NAME = "ParticleMatch";
        public const string CONFETTI_PATH = "Game/Effects/Confetti";
        public const string CONFETTI_NAME = "Confetti";

        // Level Mode
        public const string LEVEL_BUTTON_PATH = "Game/LevelButton";
        public const string LEVEL_BUTTON_NAME = "LevelButton";

        // Tutorial
        public const string TUTORIAL_HAND_PATH = "Game/TutorialHand";
        public const string TUTORIAL_HAND_NAME = "TutorialHand";
    }

    public static class Score
    {
        public const int PIECE_SCORE = 5;
    }

    /// <summary>
    /// Values end in "_menu" or "_popup"; STORE and GENERIC are the two popups.
    /// </summary>
    public static class Screen
    {
        public const string MAIN = "main_menu";
        public const string SETTINGS = "settings_menu";
        public const string INGAME = "ingame_menu";
        public const string PAUSE = "pause_menu";
        public const string ENDGAME = "endgame_menu";
        public const string REWARD = "reward_menu";
        public const string LEVEL = "level_menu";
        public const string POWERUP_SPIN = "powerup_spin_menu";
        public const string STORE = "store_popup";
        public const string LOADING = "loading_menu";
        public const string GENERIC = "generic_popup";
    }

    /// <summary>
    /// The two product IDs share one prefix; APP_RATE_GAME_INDEX is the only number here, an int
    /// beside the ID strings.
    /// </summary>
    public static class Store
    {
        public const string REMOVE_ADS_ID = "painttower_removeads";
        public const string STARTER_PACK_ID = "painttower_starterpack";

        public const int APP_RATE_GAME_INDEX = 57;
    }
}
