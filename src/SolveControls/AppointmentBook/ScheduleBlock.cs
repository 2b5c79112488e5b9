using System;
using BrireRen.Objects.Date;

namespace BrireRen.SolveControls.AppointmentBook
{
    /// <summary>
    /// A stretch of time in the book column whose id is Id, drawn white when Available and grey
    /// when not, with Comments written across it.
    /// </summary>
    public class ScheduleBlock : TimeRange
    {
        public int? Id;
        public bool Available;
        public string Comments;

        public ScheduleBlock(DateTime start, DateTime finish)
            : base(start, finish)
        {
        }
    }
}
