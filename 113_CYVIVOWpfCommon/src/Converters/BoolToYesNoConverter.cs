/*
 * A one-way WPF converter that shows a boolean as the localized label of YesNo.Yes or YesNo.No.
 */
using CYVIVO.Utils;
using System;
using System.Globalization;
using System.Windows.Data;

namespace CYVIVO.Wpf.Common.Converters
{
	public class BoolToYesNoConverter : IValueConverter
	{
		/// <summary>
		/// Expects a boolean or a string such as "True" or "false".
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if( value != null )
			{
				bool retVal;
				// Parsing value.ToString() accepts both real booleans and strings such as "True"
				// or "false".
				if( bool.TryParse( value.ToString(), out retVal ) )
				{
					if( retVal )
						return EnumViewModel.EnumToLabel( YesNo.Yes );
					else
						return EnumViewModel.EnumToLabel( YesNo.No );
				}
			}
			// Null and unparsable values pass through unchanged.
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only one-way bindings can use this converter.
			throw new NotSupportedException();
		}
	}
}
