namespace Mitevik.Flocalc.Model.Poco
{
    using System;

    /// <summary>
    /// Saved form of a scheduled workbook (.sfwx): the schedule and the workbook it runs.
    /// </summary>
    public class ScheduledWorkbook
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime StartTime { get; set; }
        public bool IsRecurring { get; set; }
        public int RecurringFrequency { get; set; }
        public string RecurringUnit { get; set; }
        public Workbook Workbook { get; set; }
    }
}
