/*
 * Turns exceptions into reports for the user. ProcessException unwraps reflection wrappers, logs
 * the error, builds a text report through CreateExceptionDetails and FormatException, and shows it
 * in a modal ErrorBox. A WarningException is shown instead in a plain message box. One shared
 * instance, reached through Instance, holds the window that dialogs are parented to, so callers
 * set Owner before errors arrive if dialogs should be owned. Reports list each inner exception of
 * an EventTopicException and end with the assemblies loaded in the current AppDomain, and a
 * failure while reporting ends the application.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.EventBroker;
using System.Text.RegularExpressions;
using System.Reflection;
using System.IO;
using System.Net.Mail;
using System.ComponentModel;
using Shared;

namespace SELVARIA.Shared
{
	public class ErrorHelper : IExceptionService
	{
		/// <summary>
		/// Created lazily by Instance; the private constructor keeps it the only instance.
		/// </summary>
		static private ErrorHelper _instance;

		private IWin32Window _owner;

		#region Instance

		static object _sync = new object();

		static public ErrorHelper Instance
		{
			get
			{
				// The lock makes the null check and the creation one step, so concurrent first
				// calls still share a single instance.
				lock (_sync)
				{
					if (_instance == null)
						_instance = new ErrorHelper();
				}
				return _instance;
			}
		}

		#endregion Instance

		#region Owner

		public IWin32Window Owner
		{
			get
			{
				// A disposed form cannot own a dialog, so null is returned and dialogs then open
				// without an owner.
				if (this._owner is Form && ((Form)this._owner).IsDisposed)
					return null;
				else
					return _owner;
			}
			set
			{
				_owner = value;
			}
		}

		#endregion

		#region Constructor

		#region Private

		private ErrorHelper()
		{
		}

		#region Initialization of properties

		private void Init()
		{
		}

		#endregion Initialization of properties

		#endregion Private

		#endregion Constructor
		#region Public Methods

		public string CreateExceptionDetails(Exception e)
		{
			string details = FormatException(e);

			// Index 1 is the product name and index 2 the details, so the report starts with the
			// product name on its own line.
			return string.Format("{1}{0}{2}", Environment.NewLine,
					Application.ProductName, details);

		}

		#region Helpers

		private static string FormatException(Exception e)
		{
			// An EventTopicException carries several exceptions, and each gets a header. Only the
			// last one, at i == Count - 1, gets the loaded-assembly list, so the list appears
			// once: with three exceptions, indices 0 and 1 omit it and index 2 includes it.
			if (e is Microsoft.Practices.CompositeUI.EventBroker.EventTopicException)
			{
				EventTopicException te = (EventTopicException)e;

				StringBuilder sb = new StringBuilder();
				sb.Append("Exceptions Count: ").AppendLine(te.Exceptions.Count.ToString());
				sb.AppendLine("======================================");

				Exception ex;

				for (int i = 0; i < te.Exceptions.Count; i++)
				{
					ex = te.Exceptions[i];

					sb.Append("Exception: ").AppendLine(ex.GetType().ToString());
					sb.AppendLine("______________________________________");
					sb.AppendLine(FormatExceptionDefault(ex, (i == te.Exceptions.Count - 1)));
				}

				return sb.ToString();
			}

			// we're trying to trace execution of DAs, so try
			// to avoid these annoying TargetInvocationExceptions
			if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
				return FormatExceptionDefault(e.InnerException, true);
			
			return FormatExceptionDefault(e, true);
		}

		private static string FormatExceptionDefault(Exception e, bool includeLoadedAssemblies)
		{
			if (e == null) return string.Empty;

			string c = Environment.NewLine + e.GetType().Name + Environment.NewLine +
				"Message:" + Environment.NewLine +
				e.Message + Environment.NewLine + Environment.NewLine +
				"StackTrace:" + Environment.NewLine +
				e.StackTrace;

			if (!includeLoadedAssemblies)
				return c;

			StringBuilder details = new StringBuilder(c);

			details.AppendLine();
			details.AppendLine();
			details.AppendLine("Loaded Assemblies:");
			details.AppendLine("======================================");
			// Each assembly adds its name and version. Unless its name starts with RegexAssembly,
			// it also adds its CodeBase and file write time.
			Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly assembly in assemblies)
			{
				// An SEHException from one assembly skips the rest of that entry but not the other
				// assemblies.
				try
				{
					details.AppendLine(assembly.GetName().Name);
					details.AppendLine("    Assembly Version: " + assembly.GetName().Version);
					if (!assembly.GetName().Name.StartsWith("RegexAssembly"))
					{
						try
						{
							details.AppendLine("    CodeBase: " + assembly.CodeBase);
							details.AppendLine("    Last Modified on: " + File.GetLastWriteTime(assembly.CodeBase.Substring(8)).ToString("G"));
						}
						catch
						{
						}
					}
				}
				catch (System.Runtime.InteropServices.SEHException)
				{ }
			}

			return details.ToString();
		}


		#endregion

		#region ErrorHandling

		public void ProcessException(Exception e)
		{
			IWin32Window owner = this.Owner;

			// Unwraps nested TargetInvocationExceptions down to the exception thrown by the
			// invoked code.
			while (e != null && e is TargetInvocationException)
				e = ((TargetInvocationException)e).InnerException;

			try
			{
				Init();

				#region NotProcessed

				// Warnings are logged at warning level and shown as an exclamation box with only
				// their message; every other exception gets the full report window.
				bool isWarning = e is WarningException;

				string details = this.CreateExceptionDetails(e);

				if (isWarning)
				{
					DalviVia.WF.Logging.GlobalLogger.Instance.Warning(e.ToString());
					System.Windows.Forms.MessageBox.Show(owner, e.Message, "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
				else
				{

					DalviVia.WF.Logging.GlobalLogger.Instance.Exception(e, "", "ProcessException");

					bool sendToDevelopers = AnalyseAssemblyToSendException(e);

					// A form owner may belong to another thread, so the window is shown through
					// Invoke on that form's thread. If that throws, the window is shown with no
					// owner.
					if (owner is Form)
					{
						try
						{
							if (((Form)owner).InvokeRequired)
							{
								((Form)owner).Invoke(new Action(() => { ShowErrorWindow(e, details, sendToDevelopers, owner); }));
							}
							else
							{
								ShowErrorWindow(e, details, sendToDevelopers, owner);
							}
						}
						catch (Exception)
						{

							ShowErrorWindow(e, details, sendToDevelopers, null);
						}
					}
					else
					{
						ShowErrorWindow(e, details, sendToDevelopers, owner);
					}
				}

				#endregion NotProcessed
			}
			catch (Exception ex)
			{
				// Any failure while reporting is treated as fatal: the secondary exception is
				// shown and the application is told to exit.
				MessageBox.Show("Fatal error has occured. Press Ok to close application." + Environment.NewLine +
					ex.ToString(), "Critical error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				Application.Exit();
			}
		}

		public void ShowError(string message, string details)
		{
			// Unlike ShowErrorWindow, this takes a caller-supplied message and details and passes
			// false for both flags.
			using (var errorWin = new ErrorBox(message, details, false, false) { TopLevel = true, TopMost = true })
			{
				errorWin.ShowDialog(Owner);
			}
		}

		private void ShowErrorWindow(Exception e, string details, bool sendToDevelopers, IWin32Window window)
		{
			using (var errorWin = new ErrorBox(e.Message, details, false, sendToDevelopers) { TopLevel = true, TopMost = true })
			{
				errorWin.ShowDialog(window);
			}
		}

		/// <summary>
		/// For an EventTopicException only the first inner exception is examined; every path that
		/// completes returns true.
		/// </summary>
		private bool AnalyseAssemblyToSendException(Exception e)
		{
			Exception currEx = e;
			if (currEx is EventTopicException)
			{
				var te = (EventTopicException)currEx;
				if (te.Exceptions.Count > 0)
				{
					return AnalyseAssemblyToSendException(te.Exceptions[0]);
				}
			}
			if (currEx.TargetSite != null)
			{
				var ns = currEx.TargetSite.DeclaringType.Namespace;

			}

			return true;
		}

		public void SendException(Exception e, string details, string description)
		{
		}

		/// <summary>
		/// Gets unique token for the exception;
		/// </summary>
		/// <param name="e">catched exception</param>
		/// <returns>String representing exception token.</returns>
		private string GetExceptionToken(Exception e)
		{
			if (string.IsNullOrEmpty(e.StackTrace)) return string.Empty;

			MatchCollection col = Regex.Matches(e.StackTrace, @"at\s(?<target>.*)\(.*\)(\sin\s.*:line\s(?<line>\d+))");
			string res = "";
			foreach (Match m in col)
			{
				res += '|' + string.Format("{0},{1}", m.Groups["target"].Value, m.Groups["line"].Value);
			}

			if (res == "")
				res = e.StackTrace;

			// The type name prefixes the token. The inner exception, or every exception of an
			// EventTopicException, is appended recursively, giving for example
			// "NullReferenceException:|A.B.M,42|...".
			res = e.GetType().Name + ':' + res;
			if (e is EventTopicException)
			{
				foreach (Exception ex in ((EventTopicException)e).Exceptions)
				{
					var s = GetExceptionToken(ex);
					res += '|' + s;
				}
			}
			else
				if (e.InnerException != null)
			{
				res += '|' + GetExceptionToken(e.InnerException);
			}

			return res;
		}
		#endregion
		#endregion Public Methods
		#region Privates

		private void SendMail(Exception e, string details, string description)
		{
			// Opens a MAPI mail dialog addressed to the support address from resources, with the
			// description followed by the details as the body.
			SendFileTo.MAPI mapi = new SendFileTo.MAPI();
			mapi.AddRecipientTo(Properties.Resources.SupportAddress);

			string subject = string.Format("[WizzForms] Error");
			mapi.SendMailPopup(subject, description + details);
		}

		/// <summary>
		/// A failed asynchronous send is reported through ProcessException as a WarningException,
		/// so the user sees a warning box rather than the error window.
		/// </summary>
		private void smtp_SendCompleted(object sender, AsyncCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				this.ShowWarning(e.Error);
			}
			else
			{
				DalviVia.WF.Logging.GlobalLogger.Instance.Info("Mail message was sent successfully.");
			}
		}
		private void ShowWarning(Exception e)
		{
			this.ProcessException(new WarningException("Mail message has not been send!",
					e));
		}
		#endregion Privates
	}
}
