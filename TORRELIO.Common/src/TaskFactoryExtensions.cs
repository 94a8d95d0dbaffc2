/*
 * Starts an action or an async function as a task and makes that task reachable through
 * TaskContext.Current while its code runs. Each overload without a token forwards with the default
 * CancellationToken. The delegate publishes its task in a TaskContext before running the user code
 * and clears it in a finally block, whether the code completes or throws.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TORRELIO.Common
{
    public static class TaskFactoryExtensions
    {
		// If this gives a compile error,see:
		// http://blogs.msdn.com/b/bclteam/archive/2014/07/14/taskex-vs-task-factory.aspx
		public static Task StartNewWithContext(this TaskFactory factory, Action action)
		{
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			return StartNewWithContext(factory, action, default(CancellationToken));
		}

		// If this gives a compile error,see:
		// http://blogs.msdn.com/b/bclteam/archive/2014/07/14/taskex-vs-task-factory.aspx
		public static Task StartNewWithContext(this TaskFactory factory, Action action,
			CancellationToken cancellationToken)
		{
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

			// A task cannot name itself inside its own constructor delegate, so the delegate
			// captures this variable, which is filled in afterwards.
			Task selfReferencingTask = null;
			Task task = new Task(() =>
			{
				TaskContext.Current = new TaskContext(selfReferencingTask);
				try
				{
					action();
				}
				finally
				{
					TaskContext.Current = null;
				}
			}, cancellationToken);
			// This must run before Start, otherwise the delegate could run first and store a null
			// Task in the context.
			selfReferencingTask = task;

			task.Start();
			return task;
		}

		// If this gives a compile error,see:
		// http://blogs.msdn.com/b/bclteam/archive/2014/07/14/taskex-vs-task-factory.aspx
		public static Task StartNewWithContext(this TaskFactory factory, Func<Task> function)
		{
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}
			if (function == null)
			{
				throw new ArgumentNullException("function");
			}
			return StartNewWithContext(factory, function, default(CancellationToken));
		}

		// If this gives a compile error,see:
		// http://blogs.msdn.com/b/bclteam/archive/2014/07/14/taskex-vs-task-factory.aspx
		public static Task StartNewWithContext(this TaskFactory factory, Func<Task> function, CancellationToken cancellationToken)
		{
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}
			if (function == null)
			{
				throw new ArgumentNullException("function");
			}
			Task unwrappedTask = null;
			// For an async lambda the outer task finishes at its first await, so the inner task's
			// completion has to be tracked separately.
			Task<Task> task = new Task<Task>(async () =>
			{
				// Logical call-context data travels with the async flow, so code after the await
				// still sees this context.
				TaskContext.Current = new TaskContext(unwrappedTask);
				try
				{
					await function();
				}
				finally
				{
					TaskContext.Current = null;
				}
			}, cancellationToken);
			// Unwrap is set before Start so the context holds the proxy task, which completes only
			// when the whole async function has finished. That proxy is also what callers get
			// back.
			unwrappedTask = task.Unwrap();
			task.Start();
			return unwrappedTask;
		}
	}
}
