/*
 * Categories used to group schedule providers and items.
 */
namespace Mitevik.Base.Application.Scheduler
{
    public enum ScheduleType
    {
        Event,
        Job,
        OPC,
    }
}
