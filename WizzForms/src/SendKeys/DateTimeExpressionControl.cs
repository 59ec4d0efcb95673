/*
 * Supplies the full date-time expression editor's controls, mapping eight labels to control
 * instances: two format controls and one per date or time component.
 */
namespace WizzForms.SendKeys
{
	using System.Collections.Generic;
	using System.Windows.Forms;

	internal sealed class DateTimeExpressionControl : ExpressionControl
	{
		protected override Dictionary<string, Control> InitializeControls()
		{
			// Fresh instances on every call, so no control is shared between dictionaries.
			return new Dictionary<string, Control>
			{
				{ "Date&Time Format", new DateTimeFormatControl() },
				{ "Custom Date&Time Format", new CustomDateTimeFormatControl() },
				{ "Month", new MonthControl() },
				{ "Day", new DayControl() },
				{ "Year", new YearControl() },
				{ "Hour", new HourControl() },
				{ "Minute", new MinuteControl() },
				{ "Second", new SecondControl() }
			};
		}
	}
}
