// Small working replacement for the vendor library ManagedInterfaces.Controls,
// written from its callers, with only the members the product calls.

using System;
using System.Threading;

namespace ManagedInterfaces.Controls
{
	/// <summary>Runs actions asynchronously on the UI context when there is one.</summary>
	public static class UIDispatcher
	{
		/// <summary>Posts the action to the current context, else to the thread pool.</summary>
		public static void BeginInvoke(Action action)
		{
			SynchronizationContext context = SynchronizationContext.Current;
			if (context != null)
			{
				context.Post(state => action(), null);
			}
			else
			{
				ThreadPool.QueueUserWorkItem(state => action());
			}
		}
	}
}
