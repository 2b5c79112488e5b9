/*
 * Holds a start and a finish moment and derives their times of day and the length between them.
 */
using System;
using System.Xml.Serialization;

namespace BrireRen.Objects.Date
{ 
    public class TimeRange
    {
        #region Variable 

        public DateTime Start;  
        public DateTime Finish; 

        #endregion Variable

        #region Property

        /// <summary>
        /// Time of day only; the date part of Start is dropped.
        /// </summary>
        public TimeSpan StartTime 
        {
            get { return this.Start.TimeOfDay; }
        }

        public TimeSpan FinishTime 
        {
            get { return this.Finish.TimeOfDay; }
        }

        /// <summary>
        /// Computed on each read from the public fields. It is negative when Finish is earlier than
        /// Start, since nothing checks their order.
        /// </summary>
        public TimeSpan Span 
        {
            get { return this.Finish - this.Start; }
        }

        #endregion Property

        #region Constructor

        public TimeRange(DateTime start, DateTime finish)
        {
            this.Start = start; 
            this.Finish = finish;
        } 

        #endregion Constructor
    }
}
