/*
 * Marks a property as an expression argument carrying its position and default value; at most one
 * per property, not inherited.
 */
namespace WizzForms.SendKeys
{
	using System;

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
	internal class ExpressionArgumentAttribute : Attribute
	{
		private readonly int _index;
		private readonly object _defaultValue;

		public int Index
		{
			get
			{
				return _index;
			}
		}

		public object DefaultValue
		{
			get
			{
				return _defaultValue;
			}
		}

		public ExpressionArgumentAttribute(int index, object defaultValue)
		{
			this._index = index;
			this._defaultValue = defaultValue;
		}

		/// <summary>
		/// The default is made by Activator.CreateInstance, so the type needs a public
		/// parameterless constructor or must be a value type; typeof(int) gives a boxed 0.
		/// </summary>
		public ExpressionArgumentAttribute(int index, Type type)
		{
			this._index = index;
			this._defaultValue = Activator.CreateInstance(type);
		}
	}
}
