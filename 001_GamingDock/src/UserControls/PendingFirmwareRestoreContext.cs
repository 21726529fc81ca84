/*
 * Holds a pending firmware restore's identifiers plus a completion source whose continuations run
 * asynchronously, not inline.
 */
using System.Threading.Tasks;
using MilaZa.Services;

namespace MilaZa.UserControls;

internal sealed record PendingFirmwareRestoreContext(
    string operationId,
    string firmwareType,
    FirmwareUpgradeTarget target,
    string serialNumber)
{
    public TaskCompletionSource<bool> Completion { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
}
