namespace Mitevik.UnitConverter
{
	/// <summary>
	/// A kind of unit: Id is the AllUnitTypes member name, Name its display text.
	/// </summary>
	public class Unit
	{
		public string Id { get; set; }

		public string Name { get; set; }
	}
}
