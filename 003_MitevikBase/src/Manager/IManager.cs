/*
 * Base contract for managers, identified by a type string.
 */
namespace Mitevik.Base.Manager
{
    public interface IManager
    {
        string ManagerType { get; }
    }
}
