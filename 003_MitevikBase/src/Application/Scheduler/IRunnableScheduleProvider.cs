/*
 * Schedule provider that can also execute a given scheduled item.
 */
namespace Mitevik.Base.Application.Scheduler
{
    public interface IRunnableScheduleProvider : IScheduleProvider
    {
        void Run(IScheduledItem item);
    }
}
