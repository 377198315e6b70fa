/*
 * Bubble kinds; without explicit values they number 0 to 5 in declaration order.
 */
namespace BrataRen.PaintTower.Entitas
{

    public enum BubbleType
    {
        SCORE_5,
        SCORE_10,
        SCORE_15,
        MULTIPLAYER_1,
        MULTIPLAYER_2,
        POWER_UP
    }

}
