/*
 * Lists four label pairs for a two-state value, each tagged with its pair joined by a slash.
 */
namespace Mitevik.UnitConverter
{
    public enum BooleanUnits
    {
        [EnumDescription("True/False")]
        TrueFalse,
        [EnumDescription("Yes/No")]
        YesNo,
        [EnumDescription("On/Off")]
        OnOff,
        [EnumDescription("Rise/Fall")]
        RisingFalling
    }
}
