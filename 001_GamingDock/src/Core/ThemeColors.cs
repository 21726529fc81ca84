/*
 * Central palette of named System.Drawing colors: transparent, white, black, and opaque neutral
 * greys from RGB 16 to 150, with the darkest used for backgrounds and lighter ones for borders,
 * separators and muted or disabled text.
 */
using System.Drawing;

namespace MilaZa.Core;

public static class ThemeColors
{
    /// <summary>
    /// static readonly rather than const, because a Color struct cannot be a compile-time constant.
    /// </summary>
    public static readonly Color Transparent = Color.Transparent;
    public static readonly Color White = Color.White;
    public static readonly Color Black = Color.Black;
    public static readonly Color BackgroundDark = Color.FromArgb(30, 30, 30);
    public static readonly Color BackgroundDarker = Color.FromArgb(16, 16, 16);
    public static readonly Color Surface = Color.FromArgb(57, 57, 57);
    public static readonly Color Border = Color.FromArgb(59, 59, 59);
    public static readonly Color Separator = Color.FromArgb(80, 80, 80);
    public static readonly Color DisabledText = Color.FromArgb(128, 128, 128);
    public static readonly Color MutedText = Color.FromArgb(120, 120, 120);
    public static readonly Color HoverBorder = Color.FromArgb(150, 150, 150);
    public static readonly Color Track = Color.FromArgb(60, 60, 60);
}
