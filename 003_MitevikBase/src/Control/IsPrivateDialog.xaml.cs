/*
 * A WPF window whose button handler sets DialogResult to true, which closes a window opened with
 * ShowDialog and makes that call return true. IsPrivate is a plain auto-property that this code
 * never sets.
 */
using System.Windows;
using System.Windows.Controls;

namespace Mitevik.Base.Control
{
    /// <summary>
    /// Interaction logic for IsPrivateDialog.xaml
    /// </summary>
    public partial class IsPrivateDialog : Window
    {
        public IsPrivateDialog()
        {
            InitializeComponent();
        }

        public bool IsPrivate { get; set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
