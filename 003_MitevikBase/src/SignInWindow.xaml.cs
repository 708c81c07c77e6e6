using System.Windows;

namespace Mitevik.Base
{
    /// <summary>
    /// Asks for the user name and password when the sign-in service does not use the client's
    /// identity.
    /// </summary>
    public partial class SignInWindow : Window
    {
        public SignInWindow(string userName)
        {
            InitializeComponent();
            UserNameBox.Text = userName;
        }

        public string UserName
        {
            get { return UserNameBox.Text; }
        }

        public string Password
        {
            get { return PasswordBox.Password; }
        }

        private void SignIn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
