// 占位（临时）：由桌面分区的实现替换，提交前必须完成。
using MilaZa.Views.DeskAssistCs;

namespace MilaZa.Core
{
    internal sealed class DesktopSnapAssistService : IDisposable
    {
        public DesktopSnapAssistService(Form owner) { }
        public bool IsVisible { get; private set; }
        public void Show(DesktopSnapAssistLayout layout, int timeoutMs) => IsVisible = true;
        public void Hide() => IsVisible = false;
        public void Dispose() { }
    }
}
