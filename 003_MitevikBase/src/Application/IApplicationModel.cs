namespace Mitevik.Base.Application
{
    /// <summary>
    /// A running instance of a plugin application.
    /// </summary>
    public interface IApplicationModel
    {
        IApplicationModelHost Host { get; set; }
        IApplicationModelPlugin Plugin { get; set; }
    }
}
