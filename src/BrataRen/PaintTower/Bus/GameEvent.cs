/*
 * Event identifiers for the game's bus, grouped by area, with each value written out explicitly.
 */
namespace BrataRen.PaintTower.Bus
{
    /// <summary>
    /// Values run without gaps from 0 to 24. Because each is explicit, reordering members keeps
    /// their numbers, but a new member needs an unused number. A repeated number would make two
    /// names equal.
    /// </summary>
    public enum GameEvent
    {
        // Global events
        START_GAME              = 0,
        END_GAME                = 1,
        UI_ACTION               = 2,
        TUTORIAL                = 3,
        TUTORIAL_DONE           = 4,

        TILE_COLOR              = 5,
        PIECE_COUNT             = 6,
        LINE_REACHED            = 7,
        MULTIPLAYER_TEXT        = 8,
        LEVEL_STAR              = 9,

        // Powerups
        POWERUP                 = 10,
        POWERUP_BUBBLE_POPPED   = 11,
        POWERUP_UPDATED         = 12,
        POWERUP_WIN             = 13,
        
        // Store
        TRANSACTION_SUCCESS     = 14,
        TRANSACTION_FAILED      = 15,
        UPDATE_STORE_UI         = 16,

        FETCH_PRODUCTS          = 17,
        SET_PRODUCT             = 18,
        
        // CrossPromo
        SHOW_CROSS_PROMO        = 19,
        CROSS_PROMO_ACTION      = 20,
        DOWNLOAD_CROSS_PROMO    = 21,
        
        // Offer
        OFFER_ACTION            = 22,
        SET_OFFER_TIME          = 23,

        // Rewarded Video
        REWARDED_VIDEO_ACTION   = 24,
    }
}
