/*
 * Holds the state of one dialog. Show fills every field, announces them all and then opens the
 * dialog, and it wraps each non-null command so that the command also closes the dialog. Another
 * Show on the same instance replaces what was shown.
 */
using System.Windows.Input;
using Mitevik.Base.Application.Command;

namespace Mitevik.Base.Application
{
    /// <summary>
    /// The message box or popup the shell shows over its applications. Every button closes it
    /// after running its own command.
    /// </summary>
    public class Popup : BaseModel
    {
        private bool isOpen;

        public IApplicationModel ApplicationModel { get; private set; }
        public string Title { get; private set; }
        public object Content { get; private set; }
        public ICommand OkCommand { get; private set; }
        public ICommand NoCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public string OkString { get; private set; }
        public string NoString { get; private set; }
        public string CancelString { get; private set; }
        public bool Stretch { get; private set; }
        public bool FullScreen { get; private set; }
        public PopupDialogType DialogType { get; private set; }

        public bool IsOpen
        {
            get { return isOpen; }
            private set
            {
                isOpen = value;
                OnPropertyChanged("IsOpen");
            }
        }

        public void Show(IApplicationModel applicationModel, string title, object content, ICommand okCommand, ICommand noCommand, ICommand cancelCommand,
            bool stretch = false, string okString = "OK", string cancelString = "Cancel", PopupDialogType dialogType = PopupDialogType.Simple, bool fullScreen = false)
        {
            ApplicationModel = applicationModel;
            Title = title;
            Content = content;
            bool yesNo = dialogType == PopupDialogType.YesNo;
            // YesNo forces the OK label to Yes whatever okString is, and NoString is always No.
            OkString = yesNo ? "Yes" : okString;
            NoString = "No";
            CancelString = cancelString;
            OkCommand = Closing(okCommand);
            NoCommand = Closing(noCommand);
            CancelCommand = Closing(cancelCommand);
            Stretch = stretch;
            FullScreen = fullScreen;
            DialogType = dialogType;
            // The property setters above raise nothing, so a null property name tells bindings
            // that every property changed; IsOpen is set afterwards so the dialog opens with the
            // new content.
            OnPropertyChanged(null);
            IsOpen = true;
        }

        public void Close()
        {
            IsOpen = false;
        }

        private ICommand Closing(ICommand command)
        {
            // A null command stays null, leaving that slot with no command.
            if (command == null)
                return null;

            return new BaseCommand(parameter =>
            {
                // Close runs before the command, so a command that calls Show on this same Popup
                // leaves the new dialog open.
                Close();
                command.Execute(parameter);
            }, parameter => command.CanExecute(parameter));
        }
    }
}
