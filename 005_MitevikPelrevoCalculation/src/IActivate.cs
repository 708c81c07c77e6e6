/*
 * Declares an identified contract switched on and off, each call naming its activator.
 */
namespace Mitevik.Pelrevo.Calculation
{
    public interface IActivate
    {
        string Id { get; }

        bool IsActive { get; }

        void Activate(object activator);

        void Deactivate(object activator);
    }
}
