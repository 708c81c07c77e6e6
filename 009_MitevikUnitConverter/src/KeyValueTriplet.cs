namespace Mitevik.UnitConverter
{
	/// <summary>
	/// One entry of EnumHelper.ToExtendedList: the value, the member name and the description.
	/// </summary>
	public class KeyValueTriplet<TKey, TNumericKey, TValue>
	{
		public TKey Key { get; set; }

		public TNumericKey NumericKey { get; set; }

		public TValue Value { get; set; }
	}
}
