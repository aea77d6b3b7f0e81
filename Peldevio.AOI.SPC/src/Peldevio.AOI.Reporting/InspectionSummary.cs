/*
 * Holds one batch's inspection counts, its time span and the boards it covers, and derives yield
 * figures from those counts. The stored counts are data-contract members whose setters raise
 * PropertyChanged only when the value changes. Every rate and per-million figure is computed again
 * on each read and never stored. Board-level figures divide by TotalCount, and component-level
 * ones divide by TotalComponentCount. Title and Source have no DataMember attribute, so the
 * data-contract serializer leaves them out and they exist only on the local object.
 */
namespace Peldevio.AOI.Reporting
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    [global::System.Runtime.Serialization.DataContractAttribute(Name = "InspectionSummary", Namespace = "http://aoi.jalbeno.com/spc")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class InspectionSummary : object, global::System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Count of components flagged by the inspection, genuine defects included;
        /// FalseAlarmedComponentCount subtracts NGComponentCount from it.
        /// </summary>
        private int AlarmedComponentCountField;

        private System.DateTime BeginTimeField;

        private System.DateTime EndTimeField;

        private int NGComponentCountField;

        private int NGCountField;

        private System.Collections.ObjectModel.ObservableCollection<string> PCBsField;

        private int PassOKCountField;

        private int TotalComponentCountField;

        private int TotalCountField;

        public int OKCount
        {
            // Boards that were not NG: TotalCount 100 with NGCount 7 gives 93.
            get { return TotalCount - NGCount; }
        }

        /// <summary>
        /// 元件数
        /// </summary>
        public int OKComponentCount
        {
            get { return TotalComponentCount - NGComponentCount; }
        }

        public string PCBList
        {
            get
            {
                // Aggregate with no seed throws on an empty sequence, so the null and empty cases
                // return "" before it runs.
                if (PCBs != null && PCBs.Count != 0)
                {
                    // Joins in collection order, so "A", "B", "C" become "A, B, C"; a single entry
                    // comes back unchanged.
                    return PCBs.Aggregate((a, b) => a + ", " + b);
                }
                else
                {
                    return "";
                }
            }
        }

        public DateTime BeginLocalTime
        {
            get
            {
                // Returns BeginTime as stored, with no time-zone conversion; EndLocalTime does the
                // same for EndTime.
                return BeginTime;
            }
        }

        public DateTime EndLocalTime
        {
            get
            {
                return EndTime;
            }
        }

        public string LastTime
        {
            get
            {
                // "g" is the general short date and time pattern of the current culture, so the
                // text varies by locale.
                return EndLocalTime.ToString("g");
            }
        }

        public string OKRate
        {
            get
            {
                // The "%" format multiplies by 100 and "0.#" keeps at most one decimal: 93 of 100
                // gives "93%", and 2 of 3 gives "66.7%". NGRate and PassOKRate use the same
                // divisor and format.
                return ((double)OKCount / TotalCount).ToString("0.#%");
            }
        }

        public string NGRate
        {
            get
            {
                return ((double)NGCount / TotalCount).ToString("0.#%");
            }
        }

        public string PassOKRate
        {
            get
            {
                return ((double)PassOKCount / TotalCount).ToString("0.#%");
            }
        }

        public string Title { get; set; }

        public bool IsValid
        {
            get
            {
                // Reports whether any board was counted.
                return TotalCount > 0;
            }
        }

        public InspectionsSource Source { get; set; }

        // 假警元件数(过检数)
        public int FalseAlarmedComponentCount
        {
            get
            {
                // Alarms that turned out not to be defects: 40 alarmed components with 3 NG give
                // 37.
                return this.AlarmedComponentCount - this.NGComponentCount;
            }
        }

        // Defect Part Per Unit
        public double DPU
        {
            get
            {
                // Defective components per board, rounded to two decimals with Math.Round's
                // default to-even rule: 7 NG components over 3 boards give 2.33.
                return Math.Round((double)NGComponentCount / TotalCount, 2);
            }
        }

        // DPM = (元件实际不良数 / 元件检测数) * 100万
        public double DPM
        {
            get
            {
                // Multiplying by 1000000.0 first makes the arithmetic double, so large counts do
                // not overflow int: 3 NG components out of 12000 give 250.
                return Math.Round((NGComponentCount * 1000000.0) / TotalComponentCount);
            }
        }

        // FPM = (误报警的元件数量 / 元件总检测数) * 100万 = (元件误报数 / 元件检查数) * 100万
        public double FPM
        {
            get
            {
                // Uses the same scale as DPM, but counts false alarms: 37 out of 12000 gives
                // 3083.33, which rounds to 3083.
                return Math.Round((FalseAlarmedComponentCount * 1000000.0) / TotalComponentCount);
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int AlarmedComponentCount
        {
            get
            {
                return this.AlarmedComponentCountField;
            }
            set
            {
                // The setter compares before assigning, so PropertyChanged fires only on a real
                // change. Only this property's name is raised, not dependent ones such as
                // FalseAlarmedComponentCount.
                if ((this.AlarmedComponentCountField.Equals(value) != true))
                {
                    this.AlarmedComponentCountField = value;
                    this.RaisePropertyChanged("AlarmedComponentCount");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime BeginTime
        {
            get
            {
                return this.BeginTimeField;
            }
            set
            {
                if ((this.BeginTimeField.Equals(value) != true))
                {
                    this.BeginTimeField = value;
                    this.RaisePropertyChanged("BeginTime");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime EndTime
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
        public int NGComponentCount
        {
            get
            {
                return this.NGComponentCountField;
            }
            set
            {
                if ((this.NGComponentCountField.Equals(value) != true))
                {
                    this.NGComponentCountField = value;
                    this.RaisePropertyChanged("NGComponentCount");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int NGCount
        {
            get
            {
                return this.NGCountField;
            }
            set
            {
                if ((this.NGCountField.Equals(value) != true))
                {
                    this.NGCountField = value;
                    this.RaisePropertyChanged("NGCount");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<string> PCBs
        {
            get
            {
                return this.PCBsField;
            }
            set
            {
                // Compared by reference: assigning a different collection raises "PCBs" even if
                // its contents are equal. Adding to the current collection raises only that
                // collection's own CollectionChanged.
                if ((object.ReferenceEquals(this.PCBsField, value) != true))
                {
                    this.PCBsField = value;
                    this.RaisePropertyChanged("PCBs");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PassOKCount
        {
            get
            {
                return this.PassOKCountField;
            }
            set
            {
                if ((this.PassOKCountField.Equals(value) != true))
                {
                    this.PassOKCountField = value;
                    this.RaisePropertyChanged("PassOKCount");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int TotalComponentCount
        {
            get
            {
                return this.TotalComponentCountField;
            }
            set
            {
                if ((this.TotalComponentCountField.Equals(value) != true))
                {
                    this.TotalComponentCountField = value;
                    this.RaisePropertyChanged("TotalComponentCount");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int TotalCount
        {
            get
            {
                return this.TotalCountField;
            }
            set
            {
                if ((this.TotalCountField.Equals(value) != true))
                {
                    this.TotalCountField = value;
                    this.RaisePropertyChanged("TotalCount");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot leave a null reference.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
