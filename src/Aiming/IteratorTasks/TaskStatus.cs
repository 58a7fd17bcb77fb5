/*
 * Names five task states: created, running, completed, canceled and faulted.
 */
namespace Aiming.IteratorTasks
{
    /// <summary>
    /// ステータス
    /// </summary>
    public enum TaskStatus
    {
        Created,
        Running, 
        RanToCompletion, 
        Canceled,
        Faulted,
    }
}
