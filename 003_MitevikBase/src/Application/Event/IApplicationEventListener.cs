/*
 * Typed listener contract: receives application events whose type matches the parameter T.
 */
using Mitevik.Base.Application.Event;

namespace Mitevik.Base.Application.Event
{
    public interface IApplicationEventListener<T>
    {
        void HandleApplicationEvent(T applicationEvent);
    }
}
