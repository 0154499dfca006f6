/*
 * Bit flags. Vertical values share bit 4 (TOP is 16|32=48), and horizontal values share bit 0.
 */
namespace GooglePlayGames.BasicApi
{
    public enum Gravity
    {
        TOP = (1 << 4) | (1 << 5),
        BOTTOM = (1 << 4) | (1 << 6),
        LEFT = (1 << 0) | (1 << 1),
        RIGHT = (1 << 0) | (1 << 2),
        CENTER_HORIZONTAL = (1 << 0),
    };
}
