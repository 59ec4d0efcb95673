/*
 * XML-serializable expression record: an ID attribute plus argument strings, with Clone returning
 * an independent copy.
 */
namespace WizzForms.SendKeys
{
	using System;
	using System.Xml.Serialization;

	[Serializable]
	public sealed class ExpressionInfo
	{
		[XmlAttribute]
		public string ID
		{
			get;
			set;
		}

		[XmlElement]
		public string[] Arguments
		{
			get;
			set;
		}

		public ExpressionInfo Clone()
		{
			// A new array holding the same strings; null stays null.
			var arguments = Arguments != null ? (string[])Arguments.Clone() : null;
			return new ExpressionInfo
			{
				ID = this.ID,
				Arguments = arguments
			};
		}
	}
}
