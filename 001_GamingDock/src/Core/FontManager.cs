/*
 * Creates UI fonts from the first candidate family that is installed, falling back to the system
 * default family. The choice is made once and cached for every later font.
 */
using System.Drawing.Text;

namespace MilaZa.Core;

/// <summary>
/// 字体：优先用思源黑体 CN Regular，没装时退到能显示中文的字体
/// </summary>
public static class FontManager
{
    private static readonly string[] Candidates =
    {
        "思源黑体 CN Regular", "Source Han Sans CN", "Microsoft YaHei", "微软雅黑",
        "Noto Sans CJK SC", "WenQuanYi Micro Hei"
    };

    private static FontFamily _family;

    private static FontFamily Family
    {
        get
        {
            if (_family != null) return _family;
            using (var installed = new InstalledFontCollection())
            {
                var names = installed.Families.Select(f => f.Name).ToList();
                // The candidate order is the preference order. Each candidate is matched by an
                // exact, case-sensitive comparison with the installed family names.
                string name = Candidates.FirstOrDefault(c => names.Contains(c));
                _family = name != null ? new FontFamily(name) : SystemFonts.DefaultFont.FontFamily;
            }
            LogHelper.Debug("界面字体：" + _family.Name);
            return _family;
        }
    }

    public static Font CreateRegular(float size, FontStyle style = FontStyle.Regular)
    {
        return new Font(Family, size, style, GraphicsUnit.Point);
    }
}
