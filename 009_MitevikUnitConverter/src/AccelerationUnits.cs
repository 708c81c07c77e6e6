namespace Mitevik.UnitConverter
{
	/// <summary>
	/// m/s², the internal unit of UTAcceleration, comes first.
	/// </summary>
	public enum AccelerationUnits
	{
		[EnumDescription("m/s²")]
		mPerSecPerSec,
		[EnumDescription("km/s²")]
		KmPerSecPerSec,
		[EnumDescription("Gal")]
		Gal,
		[EnumDescription("mGal")]
		mGal,
		[EnumDescription("gn")]
		gn,
		[EnumDescription("ft/s²")]
		ftPerSecPerSec,
		[EnumDescription("in/s²")]
		inPerSecPerSec
	}
}
