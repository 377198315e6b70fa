using System;

namespace BrataRen.MenuSystem
{
    /// <summary>
    /// Targets the side for slide transitions
    /// </summary>
    public enum SlideTarget
    {
        Left,
        Right,
        Up,
        Down
    }

    /// <summary>
    /// Type of transition
    /// </summary>
    public enum SlideType
    {
        Out,
        Position,
        Transform
    }

    /// <summary>
    /// Type of transition, use a combination of Fade, Slide, Scale
    /// </summary>
    [Flags]
    public enum TransitionType
    {
        /// <summary>
        /// Values combine as bits; for example, Fade | Slide is 3. There is no named zero member.
        /// </summary>
        Fade    = 1 << 0,
        Slide   = 1 << 1,
        Scale   = 1 << 2,
    }
}
