/*
 * Represents a timed block in one column of an appointment book, with a start, a finish, a name, a
 * column id, a colour, free text and an untyped tag. Blocks sort by start time through Compare,
 * which also backs the IComparable implementation. ToString renders the time range followed by any
 * text.
 */
using System;
using System.Drawing;
using BrireRen.Objects;

namespace BrireRen.SolveControls.AppointmentBook {
    public class AppointmentBlock : IComparable<AppointmentBlock> {
        DateTime start;
        DateTime finish;

        string name;
        int columnId;

        object tag;

        Color colour;

        string text;

        public AppointmentBlock(DateTime start, DateTime finish, string name, int columnId) {
            this.name = name;
            this.start = start;
            this.finish = finish;
            this.columnId = columnId;
        }

        /// <summary>
        /// Only the calendar day of date is used, because its time of day is stripped first. A date
        /// at 14:00 with startTime 9:00 and finishTime 10:30 gives 09:00 and 10:30 on that day. A
        /// finishTime of 24 hours or more lands on a later day.
        /// </summary>
        public AppointmentBlock(DateTime date, TimeSpan startTime, TimeSpan finishTime, string name, int columnId) {
            this.name = name;
            this.columnId = columnId;
            date = date.Subtract(date.TimeOfDay);
            this.start = date.Add(startTime);
            this.finish = date.Add(finishTime);
        }

        public Color Colour {
            get {
                return colour;
            }
            set {
                colour = value;
            }
        }

        public object Tag {
            get {
                return tag;
            }
            set {
                tag = value;
            }
        }

        public int ColumnId {
            get {
                return columnId;
            }
            set {
                columnId = value;
            }
        }

        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }

        public DateTime Start {
            get {
                return start;
            }
            set {
                start = value;
            }
        }

        public DateTime Finish {
            get {
                return finish;
            }
            set {
                finish = value;
            }
        }

        /// <summary>
        /// Exists returns true, so this is Finish minus Start, which is negative when Finish is the
        /// earlier time.
        /// </summary>
        public TimeSpan Span {
            get {
                if (Exists()) {
                    return Finish - Start;
                }
                else {
                    return new TimeSpan(0);
                }
            }
        }

        public string Text {
            get {
                return text;
            }
            set {
                text = value;
            }
        }

        /// <summary>
        /// Text is appended straight after the range with no separator, and only when it is
        /// non-empty.
        /// </summary>
        public override string ToString() {
            string ret = "";
            ret += Formats.TimeRangeString(start, finish);
            if (text != null && text != "") {
                ret += Text;
            }
            return ret;
        }

        public bool Exists() {
            return true;
        }

        /// <summary>
        /// Orders by Start, and a null block sorts before a non-null one. For example, a non-null x
        /// and a null y give x.Start.Ticks, which is positive for any start after
        /// DateTime.MinValue, so the result is +1. Two nulls compare equal.
        /// </summary>
        public static int Compare(AppointmentBlock x, AppointmentBlock y) {
            long retValue = 0;

            if (x == null && y == null) {
                retValue = 0;
            }
            else if (x != null && y != null && x.Exists() && y.Exists()) {
                retValue = x.Start.Ticks - y.Start.Ticks;
            }
            else if (x != null && x.Exists() && (y == null || !y.Exists())) {
                retValue = x.Start.Ticks;
            }
            else if ((x == null || !x.Exists()) && y != null && y.Exists()) {
                retValue = -y.Start.Ticks;
            }
            // Tick differences are long values that could overflow an int, so only their sign is
            // returned.
            if (retValue > 0) {
                return +1;
            }
            else if (retValue < 0) {
                return -1;
            }
            else {
                return 0;
            }
        }

        #region IComparable<AppointmentBlock> Members

        /// <summary>
        /// Explicit implementation, so it is reached only through the interface, as the default
        /// comparer used by List.Sort does.
        /// </summary>
        int IComparable<AppointmentBlock>.CompareTo(AppointmentBlock other) {
            return Compare(this, other);
        }

        #endregion
    }
}
