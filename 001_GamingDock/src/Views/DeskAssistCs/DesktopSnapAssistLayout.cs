/*
 * Defines the fixed set of desktop split layouts, each a list of rectangular zones on a 6x6 grid
 * tied to one FenQuCheckBox.FenQuType value. DesktopSnapAssistLayouts builds all twelve into
 * LayoutMap once, when the type is first used. GetLayout looks a layout up, and FindZone picks a
 * zone by id. Zone ids are "zone-1", "zone-2" and so on, in the order the zones are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenQuCheckBox = MilaZa.Controls.FenQuCheckBox;

namespace MilaZa.Views.DeskAssistCs
{
    /// <summary>
    /// In the shown layouts the bounds run from 1 to 7 against six cells, and neighbouring zones
    /// share a value, as in (1,4) and (4,7). The start is therefore inclusive and the end
    /// exclusive, like grid line numbers.
    /// </summary>
    internal sealed class DesktopSnapAssistZone
    {
        public DesktopSnapAssistZone(string id, int colStart, int colEnd, int rowStart, int rowEnd)
        {
            Id = id;
            ColStart = colStart;
            ColEnd = colEnd;
            RowStart = rowStart;
            RowEnd = rowEnd;
        }

        public string Id { get; }

        public int ColStart { get; }

        public int ColEnd { get; }

        public int RowStart { get; }

        public int RowEnd { get; }
    }

    internal sealed class DesktopSnapAssistLayout
    {
        public DesktopSnapAssistLayout(string id, string title, FenQuCheckBox.FenQuType type, IReadOnlyList<DesktopSnapAssistZone> zones)
        {
            Id = id;
            Title = title;
            Type = type;
            Zones = zones;
        }

        public string Id { get; }

        public string Title { get; }

        public FenQuCheckBox.FenQuType Type { get; }

        public int GridCols => 6;

        public int GridRows => 6;

        public IReadOnlyList<DesktopSnapAssistZone> Zones { get; }

        /// <summary>
        /// Returns null for a blank id or when nothing matches. The match ignores case, so "ZONE-2"
        /// finds "zone-2".
        /// </summary>
        public DesktopSnapAssistZone FindZone(string zoneId)
        {
            if (string.IsNullOrWhiteSpace(zoneId))
            {
                return null;
            }

            return Zones.FirstOrDefault(zone => string.Equals(zone.Id, zoneId, StringComparison.OrdinalIgnoreCase));
        }
    }

    internal static class DesktopSnapAssistLayouts
    {
        /// <summary>
        /// Built in the static initializer. ToDictionary throws if two layouts share a Type, which
        /// would make every later use of this class throw TypeInitializationException.
        /// </summary>
        private static readonly IReadOnlyDictionary<FenQuCheckBox.FenQuType, DesktopSnapAssistLayout> LayoutMap =
            BuildLayouts().ToDictionary(item => item.Type);

        public static DesktopSnapAssistLayout GetLayout(FenQuCheckBox.FenQuType type)
        {
            // Returns null for a type with no layout, so callers must check the result.
            return LayoutMap.TryGetValue(type, out var layout) ? layout : null;
        }

        private static IReadOnlyList<DesktopSnapAssistLayout> BuildLayouts()
        {
            var layouts = new List<DesktopSnapAssistLayout>();

            // Each tuple is (colStart, colEnd, rowStart, rowEnd): (1,4,1,7) covers columns 1 to 3
            // and all six rows, which is the left half.
            layouts.Add(Create("layout-1", "左右 2 分屏", FenQuCheckBox.FenQuType.zuoyou2,
                (1,4,1,7), (4,7,1,7)));

            layouts.Add(Create("layout-2", "上下 2 分屏", FenQuCheckBox.FenQuType.shangxia2,
                (1,7,1,4), (1,7,4,7)));

            // Splits the columns 2:4; layout-4 below reverses this to 4:2.
            layouts.Add(Create("layout-3", "左 1 右 2", FenQuCheckBox.FenQuType.zuo1you2,
                (1,3,1,7), (3,7,1,7)));

            layouts.Add(Create("layout-4", "左 2 右 1", FenQuCheckBox.FenQuType.zuo2you1,
                (1,5,1,7), (5,7,1,7)));

            // A full-width top half over two bottom quarters.
            layouts.Add(Create("layout-5", "上 1 下 2", FenQuCheckBox.FenQuType.shang1zuoyouhalf,
                (1,7,1,4), (1,4,4,7), (4,7,4,7)));

            layouts.Add(Create("layout-6", "上 2 下 1", FenQuCheckBox.FenQuType.zuoyouhalfxia1,
                (1,4,1,4), (4,7,1,4), (1,7,4,7)));

            layouts.Add(Create("layout-7", "左右 3 分屏", FenQuCheckBox.FenQuType.zuozhongyou3,
                (1,3,1,7), (3,5,1,7), (5,7,1,7)));

            layouts.Add(Create("layout-8", "上下 3 分屏", FenQuCheckBox.FenQuType.shangzhongxia3,
                (1,7,1,3), (1,7,3,5), (1,7,5,7)));

            // Titles are not unique: this one matches layout-6, but here the zones are two
            // full-width bands of four and two rows, so Id and Type are what tell layouts apart.
            layouts.Add(Create("layout-9", "上 2 下 1", FenQuCheckBox.FenQuType.shang2xia1,
                (1,7,1,5), (1,7,5,7)));

            layouts.Add(Create("layout-10", "上 1 下 2", FenQuCheckBox.FenQuType.shang1xia2,
                (1,7,1,3), (1,7,3,7)));

            layouts.Add(Create("layout-11", "左 2 右 1", FenQuCheckBox.FenQuType.you1shangxiahalf,
                (1,4,1,4), (1,4,4,7), (4,7,1,7)));

            layouts.Add(Create("layout-12", "左 1 右 2", FenQuCheckBox.FenQuType.zuoyishangxiahalf,
                (1,4,1,7), (4,7,1,4), (4,7,4,7)));

            return layouts;
        }

        private static DesktopSnapAssistLayout Create(string id, string title, FenQuCheckBox.FenQuType type,
            params (int colStart, int colEnd, int rowStart, int rowEnd)[] zoneDefs)
        {
            // The index comes from argument order, so reordering the tuples changes which zone is
            // "zone-1".
            var zones = zoneDefs
                .Select((definition, index) => new DesktopSnapAssistZone($"zone-{index + 1}", definition.colStart, definition.colEnd, definition.rowStart, definition.rowEnd))
                .ToList();

            return new DesktopSnapAssistLayout(id, title, type, zones);
        }
    }
}
