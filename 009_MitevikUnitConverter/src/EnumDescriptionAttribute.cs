using System;
using System.ComponentModel;

namespace Mitevik.UnitConverter
{
	/// <summary>
	/// The display text of an enum member. A DescriptionAttribute, so EnumHelper reads it and a
	/// plain [Description] alike.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class EnumDescriptionAttribute : DescriptionAttribute
	{
		public EnumDescriptionAttribute(string description)
			: base(description)
		{
		}
	}
}
