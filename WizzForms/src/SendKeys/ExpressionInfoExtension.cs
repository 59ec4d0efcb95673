/*
 * Null or an ID of "None" counts as empty; any other ID counts as present.
 */
namespace WizzForms.SendKeys
{
	internal static class ExpressionInfoExtension
	{
		public static bool IsNotNullOrEmpty(this ExpressionInfo info)
		{
			return (info != null) && (info.ID != "None");
		}
	}
}
