namespace Peldevio.AOI.Reporting
{
    using System;

    /// <summary>
    /// An overall summary of a PCB among some inspections.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "PCBSummary", Namespace = "http://schemas.datacontract.org/2004/07/Peldevio.AOI.SPC.Web.Models")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class PCBSummary : object, System.ComponentModel.INotifyPropertyChanged
    {
        private System.DateTime LastInspectionTimeField;

        private int NGCountField;

        private string NameField;

        private int TotalCountField;

        public int OKCount
        {
            get { return TotalCount - NGCount; }
        }

        public string OKRate
        {
            get { return Math.Round(OKCount * 100.0 / TotalCount).ToString(); }
        }

        public DateTime LastInspectionLocalTime
        {
            get { return LastInspectionTime; }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime LastInspectionTime
        {
            get
            {
                return this.LastInspectionTimeField;
            }
            set
            {
                if ((this.LastInspectionTimeField.Equals(value) != true))
                {
                    this.LastInspectionTimeField = value;
                    this.RaisePropertyChanged("LastInspectionTime");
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
        public string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.NameField, value) != true))
                {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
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
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
