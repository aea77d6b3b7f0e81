using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Peldevio.AOI.Reporting
{
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ComponentInfo", Namespace = "http://schemas.datacontract.org/2004/07/Peldevio.AOI.SPC.Web.Models")]
    public class ComponentInfo : INotifyPropertyChanged
    {
        private ObservableCollection<string> AlarmsField;
        private int BlockField;
        private string DefectsField;
        private long IdField;
        private string ImageUrlField;
        private DateTime InspectedTimeField;
        private string NameField;

        public DateTime InspectedLocalTime
        {
            get
            {
                return InspectedTime;
            }
        }

        [DataMember]
        public ObservableCollection<string> Alarms
        {
            get
            {
                return AlarmsField;
            }
            set
            {
                if (!ReferenceEquals(AlarmsField, value))
                {
                    AlarmsField = value;
                    RaisePropertyChanged("Alarms");
                }
            }
        }

        [DataMember]
        public int Block
        {
            get
            {
                return BlockField;
            }
            set
            {
                if (!BlockField.Equals(value))
                {
                    BlockField = value;
                    RaisePropertyChanged("Block");
                }
            }
        }

        [DataMember]
        public string Defects
        {
            get
            {
                return DefectsField;
            }
            set
            {
                if (!ReferenceEquals(DefectsField, value))
                {
                    DefectsField = value;
                    RaisePropertyChanged("Defects");
                }
            }
        }

        [DataMember]
        public long Id
        {
            get
            {
                return IdField;
            }
            set
            {
                if (!IdField.Equals(value))
                {
                    IdField = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        [DataMember]
        public string ImageUrl
        {
            get
            {
                return ImageUrlField;
            }
            set
            {
                if (!ReferenceEquals(ImageUrlField, value))
                {
                    ImageUrlField = value;
                    RaisePropertyChanged("ImageUrl");
                }
            }
        }

        [DataMember]
        public DateTime InspectedTime
        {
            get
            {
                return InspectedTimeField;
            }
            set
            {
                if (!InspectedTimeField.Equals(value))
                {
                    InspectedTimeField = value;
                    RaisePropertyChanged("InspectedTime");
                }
            }
        }

        [DataMember]
        public string Name
        {
            get
            {
                return NameField;
            }
            set
            {
                if (!ReferenceEquals(NameField, value))
                {
                    NameField = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
