using System.Windows;

namespace Mitevik.Base
{
    /// <summary>
    /// The shell window: the plugins to launch, the running applications, each in an
    /// ApplicationWindow on a Canvas, and the host's popup and message box over them.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
