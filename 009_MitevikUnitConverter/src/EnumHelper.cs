using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Mitevik.UnitConverter
{
	/// <summary>
	/// Reads the display text of enum members.
	/// </summary>
	public static class EnumHelper
	{
		/// <summary>
		/// The [EnumDescription] or [Description] text of the member, or the member name when it
		/// has none.
		/// </summary>
		public static string GetDescription(this Enum value)
		{
			FieldInfo field = value.GetType().GetField(value.ToString());
			if (field != null)
			{
				var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
				if (attribute != null)
				{
					return attribute.Description;
				}
			}

			return value.ToString();
		}

		/// <summary>
		/// The members of enumType in declaration order, each as a KeyValueTriplet with Key the
		/// value as TKey, NumericKey the member name and Value the description.
		/// </summary>
		public static IList ToExtendedList<TKey>(Type enumType)
		{
			var list = new List<KeyValueTriplet<TKey, string, string>>();

			foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				var value = (Enum)field.GetValue(null);
				list.Add(new KeyValueTriplet<TKey, string, string>
				{
					Key = (TKey)(object)value,
					NumericKey = field.Name,
					Value = GetDescription(value)
				});
			}

			return list;
		}
	}
}
