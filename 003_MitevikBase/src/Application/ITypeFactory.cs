/*
 * Resolves an instance of any requested type T.
 */
namespace Mitevik.Base.Application
{
    public interface ITypeFactory
    {
        T Resolve<T>();
    }
}
