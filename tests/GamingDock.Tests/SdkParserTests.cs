/*
 * Checks how VCPUtil.ParseStorageInfo reads a capability string and how MonitorParser.Parse maps a
 * status byte block to fields.
 */
using System.Linq;
using MilaZa.Core;
using Xunit;

namespace GamingDock.Tests
{
    // 能力字符串与状态块的解析规则
    public class MonitorParserTests
    {
        [Fact]
        public void Capabilities_take_top_level_codes_with_their_option_lists()
        {
            // Only codes at the top level of vcp(...) count; nested lists such as (01 02) inside
            // 60's options are skipped, so 60 gets 0x0F and 0x11.
            var ability = VCPUtil.ParseStorageInfo(
                "(prot(monitor)type(LCD)cmds(01 02 E3)vcp(10 14(05 08) 26( 01 12 ) 60(0F (01 02) 11) DF)mccs_ver(2.2))");

            Assert.Equal(new[] { 0x10, 0x14, 0x26, 0x60, 0xDF }, ability.Vcps.Select(v => v.Code));
            Assert.Empty(ability.GetVcp(0x10).Options);
            Assert.Equal(new[] { 0x05, 0x08 }, ability.GetVcp(0x14).Options);
            Assert.Equal(new[] { 0x0F, 0x11 }, ability.GetVcp(0x60).Options);
            // SupportModes are 0x26's options, so "01 12" becomes 1 and 18.
            Assert.Equal(new[] { 1, 18 }, ability.SupportModes);
            Assert.Empty(VCPUtil.ParseStorageInfo("{}").Vcps);
        }

        [Fact]
        public void Status_block_short_or_unsupported_fields_are_minus_one()
        {
            // Bytes 1..25 make each value reveal its offset: index 0 is SceneMode 1 and index 7 is
            // ColorTemp 8.
            var full = Enumerable.Range(1, 25).Select(i => (byte)i).ToArray();
            full[12] = 0xFF;   // Windows HDR 不支持
            var status = MonitorParser.Parse(full);
            Assert.Equal(1, status.SceneMode);
            Assert.Equal(2, status.Brightness);
            Assert.Equal(8, status.ColorTemp);
            Assert.Equal(-1, status.WindowsHDR);
            Assert.Equal(18, status.AspectRatio);

            // With 17 bytes, index 16 (MPRT_FlickerBoost) is still read, but AspectRatio at index
            // 17 is not, so it becomes -1.
            var shortBlock = MonitorParser.Parse(full.Take(17).ToArray());
            Assert.Equal(17, shortBlock.MPRT_FlickerBoost);
            Assert.Equal(-1, shortBlock.AspectRatio);
        }
    }
}
