/*
 * Value converter for XAML bindings that turns an InspectionState value into a colour name or
 * colour string. OK and PassOK share one colour. NG and any other value use either the NG colour
 * or a separate fallback string, chosen by IsSimple.
 */
using Peldevio.AOI.SPC;
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Peldevio.Xaml.Converters {
	public class InspectionStateToColorConverter : IValueConverter {
		/// <summary>
		/// When true, unknown states are shown in the NG colour instead of the fallback string.
		/// </summary>
		public bool IsSimple { get; set; }

		public object Convert( object value , Type targetType , object parameter , string language ) {
			// The unboxing cast needs a boxed short; a value of any other type throws
			// InvalidCastException.
			switch( (short)value ) {
			case InspectionState.OK:
				return "LimeGreen";

			case InspectionState.PassOK:
				return "LimeGreen";

			case InspectionState.NG:
				return "Red";

			default:
				if( !IsSimple )
					return "#00000000";

				return "Red";
			}
		}

		public object ConvertBack( object value , Type targetType , object parameter , string language ) {
			throw new NotImplementedException();
		}
	}
}
