using System;
using System.Windows.Forms;

namespace TORRELIO.Common.WinForms
{
	public static class ExceptionExtensions
	{
		/// <summary>Shows the exception's message to the user in an error box owned by owner.</summary>
		public static void DisplayToUser(this Exception exception, IWin32Window owner)
		{
			DisplayToUser(exception, owner, null);
		}

		/// <summary>
		/// Shows message, followed by the exception's message, in an error box owned by owner. A call
		/// from a worker thread is handed to the owner's thread.
		/// </summary>
		public static void DisplayToUser(this Exception exception, IWin32Window owner, string message)
		{
			if (exception == null)
			{
				throw new ArgumentNullException("exception");
			}

			var control = owner as Control;
			if (control != null && control.InvokeRequired)
			{
				control.Invoke(new Action(() => DisplayToUser(exception, owner, message)));
				return;
			}

			string text = string.IsNullOrEmpty(message) ? exception.Message : message + Environment.NewLine + Environment.NewLine + exception.Message;
			MessageBox.Show(owner, text, exception.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
