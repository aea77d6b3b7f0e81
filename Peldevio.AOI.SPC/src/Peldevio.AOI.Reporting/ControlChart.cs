using OxyPlot;
using OxyPlot.Series;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System;
using System.Linq;

namespace Peldevio.AOI.Reporting
{
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ControlChart", Namespace = "http://schemas.datacontract.org/2004/07/Peldevio.AOI.SPC.Web.Models")]
    public class ControlChart : INotifyPropertyChanged
    {
        private double CLField;
        private double LCLField;
        private ObservableCollection<double> PointsField;
        private double UCLField;

        public string Title
        {
            get;
            set;
        }

        public bool IsValid
        {
            get { return Samples > 0; }
        }

        public int BeyondLimits
        {
            get
            {
                return Points.Count(p => p > UCL);
            }
        }

        public int Samples
        {
            get
            {
                if (Points != null)
                    return Points.Count;
                else
                    return 0;
            }
        }

        public int MaxSamples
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
                    double ucl = UCL;
                    double lcl = LCL;
                    double cl = CL;
                    ObservableCollection<double> points = Points;
                    int max = Math.Max(MaxSamples, Samples);

                    LineSeries upperLine = new LineSeries { Title = string.Format("UCL = {0:0.00}", ucl) };
                    upperLine.Color = OxyColor.FromRgb(201, 63, 63);
                    upperLine.LineStyle = LineStyle.Solid;
                    upperLine.StrokeThickness = 2;
                    upperLine.Points.Add(new DataPoint(0, ucl));
                    upperLine.Points.Add(new DataPoint(max - 1, ucl));

                    LineSeries lowerLine = new LineSeries { Title = string.Format("LCL = {0:0.00}", lcl) };
                    lowerLine.Color = OxyColor.FromRgb(43, 87, 154);
                    lowerLine.LineStyle = LineStyle.Solid;
                    lowerLine.StrokeThickness = 2;
                    lowerLine.Points.Add(new DataPoint(0, lcl));
                    lowerLine.Points.Add(new DataPoint(max - 1, lcl));

                    LineSeries midLine = new LineSeries { Title = string.Format("CL = {0:0.00}", cl) };
                    midLine.Color = OxyColor.FromRgb(143, 205, 62);
                    midLine.LineStyle = LineStyle.Solid;
                    midLine.StrokeThickness = 2;
                    midLine.Points.Add(new DataPoint(0, cl));
                    midLine.Points.Add(new DataPoint(max - 1, cl));

                    LineSeries series = new LineSeries() 
                        { MarkerType = MarkerType.Square, MarkerFill = OxyColor.FromRgb(99, 138, 45),
                            Color = OxyColor.FromRgb(130, 185, 58), StrokeThickness = 2 };
                    for (int i = 0; i < points.Count; i++)
                    {
                        series.Points.Add(new DataPoint(i, points[i]));
                    }

                    PlotModel plot = new PlotModel() { IsLegendVisible = false, LegendFont = "Consolas", LegendPosition = LegendPosition.TopLeft,
                    LegendOrientation = LegendOrientation.Horizontal, LegendPlacement = LegendPlacement.Outside, LegendBorderThickness = 1, LegendBorder = OxyColors.Gray};
                    plot.Series.Add(upperLine);
                    plot.Series.Add(lowerLine);
                    plot.Series.Add(midLine);
                    plot.Series.Add(series);
                    ((IPlotModel)plot).Update(true);

                    plot.DefaultYAxis.Minimum = -1;
                    plot.DefaultYAxis.Maximum = Math.Max((int)Math.Floor(ucl), points.Max()) + 1;
                    plot.DefaultYAxis.MajorGridlineStyle = LineStyle.Dash;
                    plot.DefaultYAxis.MinorStep = 1;

                    plot.DefaultXAxis.IsPanEnabled = false;
                    plot.DefaultXAxis.IsZoomEnabled = false;
                    plot.DefaultYAxis.IsPanEnabled = false;
                    plot.DefaultYAxis.IsZoomEnabled = false;
                    return plot;
                }
                return null;
            }
        }

        [DataMember]
        public double CL
        {
            get
            {
                return CLField;
            }
            set
            {
                if (!CLField.Equals(value))
                {
                    CLField = value;
                    RaisePropertyChanged("CL");
                }
            }
        }

        [DataMember]
        public double LCL
        {
            get
            {
                return LCLField;
            }
            set
            {
                if (!LCLField.Equals(value))
                {
                    LCLField = value;
                    RaisePropertyChanged("LCL");
                }
            }
        }

        [DataMember]
        public ObservableCollection<double> Points
        {
            get
            {
                return PointsField;
            }
            set
            {
                if (!ReferenceEquals(PointsField, value))
                {
                    PointsField = value;
                    RaisePropertyChanged("Points");
                }
            }
        }

        [DataMember]
        public double UCL
        {
            get
            {
                return UCLField;
            }
            set
            {
                if (!UCLField.Equals(value))
                {
                    UCLField = value;
                    RaisePropertyChanged("UCL");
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
