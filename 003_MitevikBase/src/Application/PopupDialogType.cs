/*
 * Dialog styles passed to the host's message boxes and popups.
 */
namespace Mitevik.Base.Application
{
    public enum PopupDialogType
    {
        Simple,
        Information,
        Question,
        Warning,
        Error,
        YesNo
    }
}
