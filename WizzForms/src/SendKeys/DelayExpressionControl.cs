/*
 * Configures delay expressions with two entries, a timed delay and a key-press wait, and reports
 * no None expression.
 */
namespace WizzForms.SendKeys
{
	using System.Collections.Generic;
	using System.Windows.Forms;

	internal class DelayExpressionControl : ExpressionControl
	{
		protected override bool HaveNoneExpression
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The ID "Time" matches a key in InitializeControls; Arguments is left null.
		/// </summary>
		public override ExpressionInfo CreateDefaultExpression()
		{
			return new ExpressionInfo { ID = "Time" };
		}

		protected override Dictionary<string, Control> InitializeControls()
		{
			return new Dictionary<string, Control>
			{
				{ "Time", new TimeDelayControl() },
				{ "Key press", new WaitForKeyPressDelayControl() },
			};
		}
	}
}
