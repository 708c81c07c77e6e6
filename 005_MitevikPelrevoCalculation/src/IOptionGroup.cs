/*
 * A named group of options implementing IActivate, whose Type sets their values.
 */
namespace Mitevik.Pelrevo.Calculation
{
    public interface IOptionGroup : IActivate
    {
        string Name { get; }
        OptionGroupType Type { get; }
        IOptionList Options { get; }
    }
}
