// 占位（临时）：由对应页面的实现替换，提交前必须完成。
namespace MilaZa.UserControls
{
    public class QiTaSet : UserControl
    {
        public Task InitialLoadTask { get; } = Task.CompletedTask;

        public Task RefreshFromDeviceAsync() => Task.CompletedTask;

        public Task RefreshAspectRatioOneToOneAvailabilityAsync(string resolutionText) => Task.CompletedTask;
    }
}
