/*
 * Runs queued async commands strictly one after another on a single background loop. Enqueue
 * starts the loop only when none is running and reports status 2; the loop drains the queue, then
 * clears _running and reports status 1 under the same lock. CancelAll empties only the pending
 * items.
 */
namespace MilaZa.Core;

/// <summary>
/// 显示器命令串行队列：命令按入队顺序逐条执行。状态：1 空闲，2 执行中。
/// </summary>
public class MonitorCommandDispatcher
{
    private readonly Queue<Func<Task>> _queue = new();
    private readonly object _lock = new();
    private bool _running;

    public event Action<int> OnStatusChanged;

    public void Enqueue(Func<Task> work)
    {
        lock (_lock)
        {
            _queue.Enqueue(work);
            // A running loop will dequeue this item itself, so a second loop is never started.
            if (_running) return;
            _running = true;
        }

        OnStatusChanged?.Invoke(2);
        Task.Run(RunAsync);
    }

    // 取消尚未执行的命令（正在执行的那条照常完成）
    public void CancelAll()
    {
        lock (_lock)
        {
            _queue.Clear();
        }
    }

    private async Task RunAsync()
    {
        while (true)
        {
            Func<Task> work;
            lock (_lock)
            {
                if (_queue.Count == 0)
                {
                    // 在锁内报空闲：之后入队的命令报“执行中”一定在它后面
                    _running = false;
                    OnStatusChanged?.Invoke(1);
                    break;
                }
                work = _queue.Dequeue();
            }

            try
            {
                // A failing command is logged and the loop moves on to the next one.
                await work();
            }
            catch (Exception ex)
            {
                LogHelper.Error("显示器命令执行异常：" + ex.Message);
            }
        }
    }
}
