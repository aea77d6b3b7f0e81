/*
 * Draws a ring chart of inspection results from three counts: PassOK, total, and NG. Setting any
 * count or resizing calls OnUpdate, which clears Root and rebuilds it from scratch. It builds up
 * to three ring slices with SlicePie, going clockwise from the top: PassOK, then the rest of the
 * non-NG share, then NG. It also adds a centred text with the non-NG percentage.
 */
using System;
using System.Linq;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Shapes;

namespace Peldevio.Xaml.Controls {
	public sealed partial class SummaryPie : UserControl {

		/// <summary>
		/// Shared by every instance. The three slice fills and the percentage text colour.
		/// </summary>
		public static readonly Brush PassOKBrush = new SolidColorBrush( Color.FromArgb( 0xFF, 0x8F, 0xCD, 0x3E ) );
		public static readonly Brush OKBrush     = new SolidColorBrush( Color.FromArgb( 0xFF, 0x82, 0xB9, 0x3A ) );
		public static readonly Brush TextBrush   = new SolidColorBrush( Color.FromArgb( 0xFF, 0x63, 0x8A, 0x2D ) );
		public static readonly Brush NGBrush     = new SolidColorBrush( Color.FromArgb( 0xFF, 0xC9, 0x3F, 0x3F ) );

		/// <summary>
		/// All three count properties send changes to DataChanged. Setting the counts one after
		/// another therefore redraws once per set.
		/// </summary>
		public static readonly DependencyProperty TotalCountProperty = DependencyProperty.Register(
			"TotalCount",
			typeof( int ),
			typeof( SummaryPie ),
			new PropertyMetadata( 0, new PropertyChangedCallback( DataChanged ) )
		);

		public static readonly DependencyProperty NGCountProperty = DependencyProperty.Register(
			"NGCount",
			typeof( int ),
			typeof( SummaryPie ),
			new PropertyMetadata( 0, new PropertyChangedCallback( DataChanged ) )
		);

		public static readonly DependencyProperty PassOKCountProperty = DependencyProperty.Register(
			"PassOKCount",
			typeof( int ),
			typeof( SummaryPie ),
			new PropertyMetadata( 0, new PropertyChangedCallback( DataChanged ) )
		);

		public int TotalCount {
			get { return (int) GetValue( TotalCountProperty ); }
			set { SetValue( TotalCountProperty, value ); }
		}

		public int NGCount {
			get { return (int) GetValue( NGCountProperty ); }
			set { SetValue( NGCountProperty, value ); }
		}

		public int PassOKCount {
			get { return (int) GetValue( PassOKCountProperty ); }
			set { SetValue( PassOKCountProperty, value ); }
		}

		public SummaryPie() {
			InitializeComponent();
		}

		/// <summary>
		/// Objects that are not a SummaryPie are ignored.
		/// </summary>
		private static void DataChanged( DependencyObject d , DependencyPropertyChangedEventArgs e ) {
			var pie = d as SummaryPie;
			if( pie == null )
				return;

			pie.OnUpdate();
		}

		private static Point OffsetPoint( Point a , Point b ) {
			return new Point(
				a.X + b.X ,
				a.Y + b.Y
			);
		}

		/// <summary>
		/// 扇形を返す。
		/// </summary>
		/// <param name="center">中央位置</param>
		/// <param name="radius">半径</param>
		/// <param name="innerRadius">半径</param>
		/// <param name="startAngle">作成角度(0:右,90:下,180:左,270:上)</param>
		/// <param name="angle">作成角度</param>
		/// <param name="fill">塗りつぶし</param>
		private static Path SlicePie( Point center , double radius , double innerRadius , double startAngle , double angle , Brush fill , double strokeThickness=2 ) {
			// The outer and inner arcs are each split at halfAngle. Every arc then spans at most
			// 180° for angle ≤ 360, which is what IsLargeArc=false needs. A full 360° slice
			// becomes two 180° arcs that close into a complete ring.
			var halfAngle = startAngle + angle * 0.5;
			var endAngle  = startAngle + angle;
			// With y pointing down, rotating (r,0) by the angle puts 0° at the right and 90° at
			// the bottom. The rotation is around the origin, so OffsetPoint then moves the point
			// onto center.
			var rt        = new RotateTransform() { Angle=startAngle };

			var start = OffsetPoint( center , rt.TransformPoint( new Point( innerRadius , 0.0 ) ) );
			var p0    = OffsetPoint( center , rt.TransformPoint( new Point( radius , 0.0 ) ) );

			rt    = new RotateTransform() { Angle=halfAngle };
			var p1 = OffsetPoint( center , rt.TransformPoint( new Point( radius , 0.0 ) ) );
			var p3 = OffsetPoint( center , rt.TransformPoint( new Point( innerRadius , 0.0 ) ) );

			rt    = new RotateTransform() { Angle=endAngle };
			var p2 = OffsetPoint( center , rt.TransformPoint( new Point( radius , 0.0 ) ) );
			var p4 = OffsetPoint( center , rt.TransformPoint( new Point( innerRadius , 0.0 ) ) );
			// The outline runs outward from the inner start to p0, clockwise along the outer arcs
			// to p2, inward to p4, then counterclockwise along the inner arcs back to start.
			var final = new PathFigure() {
				StartPoint = start ,
				IsClosed = true
			};

			final.Segments.Add( new LineSegment() { Point=p0 } );
			final.Segments.Add( new ArcSegment() { Point=p1 , IsLargeArc=false , Size=new Size( radius , radius ) , SweepDirection=SweepDirection.Clockwise } );
			final.Segments.Add( new ArcSegment() { Point=p2 , IsLargeArc=false , Size=new Size( radius , radius ) , SweepDirection=SweepDirection.Clockwise } );
			final.Segments.Add( new LineSegment() { Point=p4 } );
			final.Segments.Add( new ArcSegment() { Point=p3 , IsLargeArc=false , Size=new Size( innerRadius , innerRadius ) , SweepDirection=SweepDirection.Counterclockwise } );
			final.Segments.Add( new ArcSegment() { Point=start , IsLargeArc=false , Size=new Size( innerRadius , innerRadius ) , SweepDirection=SweepDirection.Counterclockwise } );

			var pathGeometry = new PathGeometry();
			pathGeometry.Figures.Add( final );

			// The white stroke leaves a visible gap between neighbouring slices.
			return new Path() {
				Data            = pathGeometry ,
				Stroke          = new SolidColorBrush( Colors.White ) ,
				StrokeThickness = strokeThickness ,
				Fill            = fill ,
			};
		}

		private void OnUpdate() {
			// Clearing first removes old slices even when TotalCount is 0. That early return also
			// avoids dividing by zero below.
			Root.Children.Clear();
			if( TotalCount == 0 )
				return;

			int cut = 2;
			// Before layout, ActualWidth and ActualHeight are 0, so the thickness check returns
			// early. SummaryPie_SizeChanged draws again once the size is known.
			Point pos = new Point( Root.ActualWidth * 0.5 , Root.ActualHeight * 0.5 );
			double rs = Math.Min( Root.ActualWidth , Root.ActualHeight ) * 0.5;
			double ri = rs * 0.5;
			// Both angles are measured from the top. okAngle covers every non-NG item, PassOK
			// included. Example: Total 200, NG 20, PassOK 90 gives 162° and 324°, so the OK slice
			// is 162° and the NG slice 36°.
			double passokAngle = (double)PassOKCount * 360 / TotalCount;
			double okAngle     = (double)(TotalCount - NGCount) * 360 / TotalCount;

			// The ring thickness is rs/2 and must exceed the stroke width. For example, an 8-pixel
			// control gives a thickness of 2 and nothing is drawn.
			if( (rs - ri) <= cut )
				return;

			// The stroke is centred on the outline, so each edge moves in by half its width to
			// keep the stroke inside the ring area.
			rs -= cut * 0.5;
			ri += cut * 0.5;
			var a = -90;
			if( passokAngle > 0 )
				Root.Children.Add( SlicePie( pos , rs , ri , a , passokAngle , PassOKBrush , cut ) );

			// Slices with zero or negative sweep are skipped. This happens when PassOKCount is not
			// below TotalCount − NGCount.
			if( (okAngle - passokAngle) > 0 )
				Root.Children.Add( SlicePie( pos , rs , ri , a + passokAngle , okAngle - passokAngle , OKBrush , cut ) );

			if( (360.0 - okAngle) >  0 )
				Root.Children.Add( SlicePie( pos , rs , ri , a + okAngle , 360 - okAngle , NGBrush , cut ) );

			// The "00" format rounds to a whole number with at least two digits: 5.4 shows as "05"
			// and 100 shows as "100".
			var okpercent = 100.0 * (TotalCount - NGCount) / TotalCount;
			var ptb = new TextBlock() {
				Foreground = TextBrush ,
				HorizontalAlignment = HorizontalAlignment.Center ,
				VerticalAlignment = VerticalAlignment.Center
			};

			// The font size follows the inner radius so the number scales with the hole. The "%"
			// sign is half that size.
			ptb.Inlines.Add( new Run() {
				Text = okpercent.ToString( "00" ) ,
				FontSize = ri / 1.4 ,
				FontWeight = Windows.UI.Text.FontWeights.ExtraBold
			} );
			ptb.Inlines.Add( new Run() {
				Text     = "%" ,
				FontSize = (ri / 1.4) / 2 ,
			} );

			Root.Children.Add( ptb );
		}

		/// <summary>
		/// Slice geometry uses absolute pixel positions taken from ActualWidth and ActualHeight, so
		/// every resize must rebuild the chart.
		/// </summary>
		private void SummaryPie_SizeChanged( object sender , SizeChangedEventArgs e ) {
			OnUpdate();
		}
	}
}
