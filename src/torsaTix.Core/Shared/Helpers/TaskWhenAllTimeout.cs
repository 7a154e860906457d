using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace torsaTix.Shared.Helpers
{
    /// <summary>Waits for tasks at most a given time.</summary>
    public static class TaskWhenAllTimeout
    {
        /// <summary>The result of each task, in order; default for one not done (or failed) by timeout.</summary>
        public static async Task<T[]> WhenAll<T>(IEnumerable<Task<T>> tasks, TimeSpan timeout)
        {
            var list = tasks.ToList();
            await Task.WhenAny(Task.WhenAll(list), Task.Delay(timeout));
            return list.Select(task => task.IsCompletedSuccessfully ? task.Result : default).ToArray();
        }
    }
}
