// 占位（临时）：由自动匹配的实现替换，提交前必须完成。
using MilaZa.Core;

namespace MilaZa
{
    public class AppSelectionDialog : Form
    {
        public AppSelectionDialog(string initialProcessName) { }
        public StartMenuAppInfo SelectedApp { get; }
    }
}
