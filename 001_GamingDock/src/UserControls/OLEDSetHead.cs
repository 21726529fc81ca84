/*
 * Reuses the software-settings header and only replaces its title text and control name, after the
 * base constructor has added the tiButton2 control looked up here.
 */
using MilaZa.Controls;

// ============================================================================
// 文件：OLEDSetHead.cs
// 功能：OLED设置头部导航控件
// 说明：
//      与软件设置头部（RuanJianSetHead）相同，只是标题为“OLED设置”。
// ============================================================================

namespace MilaZa.UserControls
{
    /// <summary>
    /// OLED设置头部控件
    /// </summary>
    public class OLEDSetHead : RuanJianSetHead
    {
        public OLEDSetHead()
        {
            ((TiButton)Controls["tiButton2"]).LabelText = "OLED设置";
            this.Name = "OLEDSetHead";
        }
    }
}
