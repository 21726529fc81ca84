/*
 * Typed access to embedded bitmaps through a lazily created ResourceManager over the
 * MilaZa.Properties.Resources set. Each property looks its image up by name under Culture every
 * time it is read.
 */
using System.Globalization;
using System.Resources;

namespace MilaZa.Properties
{
    /// <summary>
    /// 强类型资源类：Properties/Resources.resx 里的图片（文件在 src/Resources/）
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Created on first access through ResourceManager and reused afterwards.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// The base name must match the embedded resource set's name, or the image lookups fail.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("MilaZa.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// When left null, ResourceManager looks resources up using the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetObject returns null for a name missing from the set, so a property can yield null
        /// rather than throw at the cast.
        /// </summary>
        internal static Bitmap bg => (Bitmap)ResourceManager.GetObject("bg", Culture);

        internal static Bitmap fangxiangbeijing => (Bitmap)ResourceManager.GetObject("fangxiangbeijing", Culture);

        internal static Bitmap headback => (Bitmap)ResourceManager.GetObject("headback", Culture);

        internal static Bitmap kaiqiguanbi => (Bitmap)ResourceManager.GetObject("kaiqiguanbi", Culture);

        internal static Bitmap shezhi => (Bitmap)ResourceManager.GetObject("shezhi", Culture);

        internal static Bitmap tianjia => (Bitmap)ResourceManager.GetObject("tianjia", Culture);

        internal static Bitmap tubiaoxuanze => (Bitmap)ResourceManager.GetObject("tubiaoxuanze", Culture);

        internal static Bitmap weizhiicon => (Bitmap)ResourceManager.GetObject("weizhiicon", Culture);

        internal static Bitmap zhunxing11 => (Bitmap)ResourceManager.GetObject("zhunxing11", Culture);

        internal static Bitmap zhunxing21 => (Bitmap)ResourceManager.GetObject("zhunxing21", Culture);

        internal static Bitmap zhunxing31 => (Bitmap)ResourceManager.GetObject("zhunxing31", Culture);

        internal static Bitmap zhunxing41 => (Bitmap)ResourceManager.GetObject("zhunxing41", Culture);

        internal static Bitmap guangsetongbu => (Bitmap)ResourceManager.GetObject("guangsetongbu", Culture);

        internal static Bitmap huxideng => (Bitmap)ResourceManager.GetObject("huxideng", Culture);

        internal static Bitmap jingtaihong => (Bitmap)ResourceManager.GetObject("jingtaihong", Culture);

        internal static Bitmap jingtailan => (Bitmap)ResourceManager.GetObject("jingtailan", Culture);

        internal static Bitmap jingtailv => (Bitmap)ResourceManager.GetObject("jingtailv", Culture);

        internal static Bitmap paomadeng1 => (Bitmap)ResourceManager.GetObject("paomadeng1", Culture);

        internal static Bitmap reddelete => (Bitmap)ResourceManager.GetObject("reddelete", Culture);

        internal static Bitmap shengguangtongbu => (Bitmap)ResourceManager.GetObject("shengguangtongbu", Culture);

        internal static Bitmap xuancaideng1 => (Bitmap)ResourceManager.GetObject("xuancaideng1", Culture);
    }
}
