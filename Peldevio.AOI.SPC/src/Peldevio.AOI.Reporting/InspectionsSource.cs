/*
 * Describes which inspections a query covers, by board name, station and an optional time window,
 * and turns that filter into a readable UniqueName. The four data-contract members raise
 * PropertyChanged when they change. UniqueName and the time-formatting helper are computed on read
 * and are not serialized.
 */
namespace Peldevio.AOI.Reporting
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name = "InspectionsSource", Namespace = "http://aoi.jalbeno.com/spc")]
    public class InspectionsSource : object, global::System.ComponentModel.INotifyPropertyChanged
    {
        private System.Nullable<System.DateTime> BeginTimeField;

        private string BoardNameField;

        private System.Nullable<System.DateTime> EndTimeField;

        private string StationField;

        /// <summary>
        /// Builds a new instance on each read, so a caller that changes the returned object affects
        /// no other caller.
        /// </summary>
        public static InspectionsSource Empty
        {
            get
            {
                return new InspectionsSource();
            }
        }

        private static string DateTimeToString(DateTime time)
        {
            // Uses the current culture's default DateTime text and turns every ':' and '/' into
            // '-'. Other separators, such as spaces or '.', stay as they are.
            return time.ToString().Replace(':', '-').Replace('/', '-');
        }

        public string UniqueName
        {
            get
            {
                // Each part is added only when present, in a fixed order: board, station, start,
                // end. For BoardName " B1 " and Station "s2" with no times, the result is "B1
                // @s2".
                var parts = new List<string>();
                if (!string.IsNullOrWhiteSpace(BoardName)) parts.Add(BoardName.Trim());
                if (!string.IsNullOrWhiteSpace(Station)) parts.Add("@" + Station.Trim());
                if (BeginTime != null) parts.Add("from_" + DateTimeToString(BeginTime.Value));
                if (EndTime != null) parts.Add("to_" + DateTimeToString(EndTime.Value));
                // Aggregate without a seed throws on an empty list, so a filter with nothing set
                // returns "" instead.
                if (parts.Count == 0)
                {
                    return "";
                }
                else
                {
                    return parts.Aggregate((a, b) => a + " " + b);
                }

            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> BeginTime
        {
            get
            {
                return this.BeginTimeField;
            }
            set
            {
                // Nullable Equals compares the values, so setting null over null, or setting the
                // same time again, raises nothing.
                if ((this.BeginTimeField.Equals(value) != true))
                {
                    this.BeginTimeField = value;
                    this.RaisePropertyChanged("BeginTime");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string BoardName
        {
            get
            {
                return this.BoardNameField;
            }
            set
            {
                // Strings are compared by reference, so an equal string held in a different
                // instance still raises "BoardName"; Station behaves the same way.
                if ((object.ReferenceEquals(this.BoardNameField, value) != true))
                {
                    this.BoardNameField = value;
                    this.RaisePropertyChanged("BoardName");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EndTime
        {
            get
            {
                return this.EndTimeField;
            }
            set
            {
                if ((this.EndTimeField.Equals(value) != true))
                {
                    this.EndTimeField = value;
                    this.RaisePropertyChanged("EndTime");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Station
        {
            get
            {
                return this.StationField;
            }
            set
            {
                if ((object.ReferenceEquals(this.StationField, value) != true))
                {
                    this.StationField = value;
                    this.RaisePropertyChanged("Station");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // Copied to a local so that an unsubscribe between the check and the call cannot cause
            // a call through null.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
