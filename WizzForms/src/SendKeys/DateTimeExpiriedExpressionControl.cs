/*
 * Supplies the date-only expression editor's controls, keyed by label: two format controls plus
 * month, day and year, without the time components.
 */
namespace WizzForms.SendKeys
{
	using System.Collections.Generic;
	using System.Windows.Forms;

	internal sealed class DateTimeExpiriedExpressionControl : ExpressionControl
	{
		protected override Dictionary<string, Control> InitializeControls()
		{
			// A new dictionary and new control instances are built on each call.
			return new Dictionary<string, Control>
			{
				{ "Date&Time Format", new DateTimeFormatControl() },
				{ "Custom Date&Time Format", new CustomDateTimeFormatControl() },
				{ "Month", new MonthControl() },
				{ "Day", new DayControl() },
				{ "Year", new YearControl() }
			};
		}
	}
}
