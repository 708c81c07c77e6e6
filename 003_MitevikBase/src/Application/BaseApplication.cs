namespace Mitevik.Base.Application
{
    /// <summary>
    /// A WPF application that hosts plugin applications.
    /// </summary>
    public abstract class BaseApplication : System.Windows.Application
    {
        public IApplicationModelHost Host { get; protected set; }
    }
}
