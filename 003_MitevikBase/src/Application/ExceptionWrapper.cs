using System;

namespace Mitevik.Base.Application
{
    /// <summary>
    /// Runs a function and hands any exception to ExceptionHandler, returning the given value
    /// instead of throwing.
    /// </summary>
    public static class ExceptionWrapper
    {
        public static T Execute<T>(Func<T> function, T valueOnError)
        {
            try
            {
                return function();
            }
            catch (Exception exception)
            {
                ExceptionHandler.Handle(exception);
                return valueOnError;
            }
        }
    }
}
