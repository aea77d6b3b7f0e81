using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace Peldevio.AOI.Reporting
{
    [DataContract(Name = "BarChart", Namespace = "http://schemas.datacontract.org/2004/07/Peldevio.AOI.SPC.Web.Models")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class BarChart : IClickable, INotifyPropertyChanged
    {
        private ObservableCollection<KeyValuePair<string, int>> ItemsField;

        public Action Clicked
        {
            get;
            set;
        }

        public bool IsValid
        {
            get { return Items != null && Items.Count > 0; }
        }

        public string Title
        {
            get;
            set;
        }

        public OxyColor BarColor
        {
            get;
            set;
        }

        public PlotModel PlotModel
        {
            get
            {
                if (IsValid)
                {
                    PlotModel plot = new PlotModel();
                    BarSeries bar = new BarSeries()
                    {
                        LabelFormatString = "{0}",
                        LabelPlacement = LabelPlacement.Middle,
                        TextColor = OxyColors.White,
                        FillColor = BarColor,
                        StrokeThickness = 2,
                        StrokeColor = OxyColors.White
                    };
                    List<KeyValuePair<string, int>> clone = Items.OrderBy(i => i.Value).ToList();
                    clone.ForEach(i =>
                        {
                            bar.Items.Add(new BarItem(i.Value, -1));
                        }
                    );

                    plot.Series.Add(bar);
                    ((IPlotModel)plot).Update(true);

                    var axis = (CategoryAxis)plot.DefaultYAxis;
                    axis.GapWidth = 0.25;
                    axis.Labels.Clear();
                    axis.Labels.AddRange(clone.Select(i => i.Key));
                    axis.IsPanEnabled = false;
                    axis.IsZoomEnabled = false;

                    return plot;
                }
                return null;
            }
        }

        [DataMember]
        public ObservableCollection<KeyValuePair<string, int>> Items
        {
            get
            {
                return ItemsField;
            }
            set
            {
                if (!ReferenceEquals(ItemsField, value))
                {
                    ItemsField = value;
                    RaisePropertyChanged("Items");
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
