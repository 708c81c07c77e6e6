/*
 * Contract for a periodic plugin: host application reference, Start/Stop, and Run reporting
 * success.
 */
namespace Mitevik.Base.Application.Cron
{
    public interface ICronPlugin
    {
        BaseApplication HostApplication { get; set; }

        bool Run();
        void Start();
        void Stop();
    }
}
