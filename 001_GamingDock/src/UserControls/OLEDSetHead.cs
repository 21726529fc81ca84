// 占位（临时）：由对应页面的实现替换，提交前必须完成。
namespace MilaZa.UserControls
{
    public class OLEDSetHead : UserControl
    {
        public OLEDSetHead()
        {
            Controls.Add(new MilaZa.Controls.TiButton { Name = "tiButton2", LabelText = "OLED设置", IsHead = true, Size = new Size(264, 46), Location = new Point(241, 0) });
            Size = new Size(1011, 46);
        }
    }
}
