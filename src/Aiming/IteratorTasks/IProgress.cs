using System;

namespace Aiming.IteratorTasks
{
    /// <summary>
    /// タスクの進歩状況を示す型.
    /// </summary>
    /// <typeparam name="T">params progress type.</typeparam>
    public interface IProgress<T>
    {
        /// <summary>
        /// Report the value.
        /// </summary>
        /// <param name="value">Value.</param>
        void Report(T value);
    }
}
