/*
 * Holds a date range and a period value for a view of scheduled workbooks as plain settable
 * properties that raise no change notification and have no checks.
 */
using System;
using Mitevik.Base.Application;
using Mitevik.Base.Application.Command;

namespace Mitevik.Flocalc.ViewModel
{
    public class ScheduledWorkbooks : BaseViewModel
    {
        #region Public Constructors

        public ScheduledWorkbooks()
            : base()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        public DateTime StartDate { get; set; }

        public DateTime FinishDate { get; set; }

        public Enum SchedulePeriod { get; set; }

        #endregion Public Properties
    }
}
