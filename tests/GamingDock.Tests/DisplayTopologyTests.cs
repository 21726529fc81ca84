/*
 * Seeds the topology state file with "clone" and checks that WindowsDisplayTopologyService reads
 * Clone. It then asks the service to switch to Extend and reads the topology back.
 */
using MilaZa.Services;
using Xunit;

namespace GamingDock.Tests
{
    // Windows 显示模式：复制 → 扩展（WindowsDisplayTopologyService，经 stubs/win32 模拟的拓扑）
    public class DisplayTopologyTests
    {
        [Fact]
        public async Task Clone_is_read_as_Clone_and_switching_leaves_it_Extend()
        {
            // 模拟拓扑的状态文件在 libwin32stub.so 旁
            var state = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "display-topology.txt");
            // Written before any service call, because GetCurrentTopology reads this file.
            File.WriteAllText(state, "clone\n");
            try
            {
                Assert.Equal(WindowsDisplayTopology.Clone, WindowsDisplayTopologyService.GetCurrentTopology());

                Assert.True(await WindowsDisplayTopologyService.SwitchToExtendModeAsync(3000, 50));

                Assert.Equal(WindowsDisplayTopology.Extend, WindowsDisplayTopologyService.GetCurrentTopology());
            }
            finally
            {
                // Deleted even when an assertion fails, so the next run does not find a seeded
                // topology.
                File.Delete(state);
            }
        }
    }
}
