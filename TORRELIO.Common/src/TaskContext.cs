/*
 * Stores the task that is currently running a piece of code in the logical call context, so any
 * code on that flow can find it through TaskContext.Current.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Threading.Tasks;

namespace TORRELIO.Common
{
    public sealed class TaskContext
    {
        /// <summary>
        /// The GUID suffix keeps this key from clashing with any other CallContext entry.
        /// </summary>
        private static readonly string contextKey = "TaskContext_" + Guid.NewGuid();

        internal TaskContext(Task task)
        {
            this.Task = task;
        }

        public Task Task { get; private set; }

        public static TaskContext Current
        {
            get { return (TaskContext)CallContext.LogicalGetData(contextKey); }
            
            internal set
            {
                // Null frees the slot instead of storing null.
                if (value == null)
                {
                    CallContext.FreeNamedDataSlot(contextKey);
                }
                else
                {
                    CallContext.LogicalSetData(contextKey, value);
                }
            }
        }
    }
}
