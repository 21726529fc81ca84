/*
 * Collects conflict reasons; IsHit becomes true once any reason is added, and ToString joins them.
 */
namespace MilaZa.Core;

/// <summary>
/// Tools.CheckMutex 的结果：命中的互斥原因
/// </summary>
public class MutexCheckResult
{
    public bool IsHit => Reasons.Count > 0;

    public List<string> Reasons { get; set; } = new();

    public override string ToString() => string.Join("；", Reasons);
}
