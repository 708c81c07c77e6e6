namespace Mitevik.Base
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// No resources or startup logic are declared.
        /// </summary>
        public App()
        {
        }
    }
}
