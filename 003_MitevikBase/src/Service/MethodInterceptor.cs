using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using Castle.DynamicProxy;

namespace Mitevik.Base.Service
{
    /// <summary>
    /// Calls each proxied method on a new channel from the factory and closes the channel after
    /// the call, or aborts it when the call fails. A returned stream keeps its channel open.
    /// </summary>
    public class MethodInterceptor<T> : IInterceptor
    {
        private readonly ChannelFactory<T> factory;

        public MethodInterceptor(ChannelFactory<T> factory)
        {
            this.factory = factory;
        }

        public void Intercept(IInvocation invocation)
        {
            T channel = factory.CreateChannel();
            ICommunicationObject communicationObject = (ICommunicationObject)channel;
            try
            {
                invocation.ReturnValue = invocation.Method.Invoke(channel, invocation.Arguments);
                if (!(invocation.ReturnValue is Stream))
                    communicationObject.Close();
            }
            catch (TargetInvocationException exception)
            {
                communicationObject.Abort();
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
            }
            catch
            {
                communicationObject.Abort();
                throw;
            }
        }
    }
}
