namespace Mitevik.Base.Manager {
    using System;

    /// <summary>
    /// The BaseResultMessage class defines how to manage result message scenarios in an application
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class BaseResultMessage<T> : IResultMessage
    {
        /// <summary>
        /// The BaseResultMessage class constructor
        /// </summary>
        public BaseResultMessage()
        {
            // A new message starts invalid, so a result that is never set reads as a failure
            // rather than a success.
            IsValid = false;
        }

        /// <summary>
        /// The IsValid property defines a scenario when the result is valid
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// The Model property defines a scenario when the result message is null or otherwise
        /// </summary>
        public T Model { get; set; }


        /// <summary>
        /// The ErrorCode defines a string that is to be returned upon the occurrence of an error
        /// </summary>
        public string ErrorCode { get; set; }


        /// <summary>
        /// The SetValidResult method sets the result if it is valid
        /// </summary>
        /// <param name="model"></param>
        public void SetValidResult(T model)
        {
            // A valid result clears ErrorCode to an empty string, so a message reused after a
            // failure carries no stale code.
            IsValid = true;
            Model = model;
            ErrorCode = String.Empty;
        }

        /// <summary>
        /// The SetNotValidResult method sets the result if it is not valid
        /// </summary>
        /// <param name="errorCode"></param>
        public void SetNotValidResult(String errorCode)
        {
            IsValid = false;
            // The model is reset to default(T), which is null for reference types, so a failed
            // result never exposes a model from an earlier call.
            Model = default(T);
            ErrorCode = errorCode;
        }
    }
}
