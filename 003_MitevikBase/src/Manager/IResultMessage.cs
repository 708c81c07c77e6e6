/*
 * Result carrying a validity flag and an error code.
 */
namespace Mitevik.Base.Manager
{
    public interface IResultMessage
    {
        bool IsValid { get; set; }
        string ErrorCode { get; set; }
    }
}
