namespace WelleTia
{
	using System;
	using System.Windows.Data;

	/// <summary>
	/// Shortens text to the number of characters given in the parameter and appends "...". For
	/// example, "Keyboard" with "5" gives "Keybo...". A non-numeric or missing parameter yields
	/// an empty string, and a null value counts as "".
	/// </summary>
	public class StringformatConvert : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string strText = value?.ToString() ?? "";
			int maxLength = 0;
			if (int.TryParse(parameter?.ToString(), out maxLength))
			{
				if (strText.Length > maxLength)
				{
					return strText.Substring(0, maxLength) + "...";
				}
				else
					return strText;
			}
			return string.Empty;
		}
		/// <summary>
		/// ASCII encoding turns every non-ASCII character into 63, so each counts 2. "ab中" gives 4,
		/// and a literal '?' also counts 2.
		/// </summary>
		private int GetStrLength(string str)
		{
			if (string.IsNullOrEmpty(str))
				return 0;
			System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
			int length = 0;
			byte[] encodingBytes = ascii.GetBytes(str);
			for (int i = 0; i < encodingBytes.Length; i++)
			{
				if (encodingBytes[i] == 63)//?的acsii值为63在这里用作汉字标识  
				{
					length = length + 2;
				}
				else
				{
					length = length + 1;
				}
			}
			return length;
		}
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	public class JBoolConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool flag;

			// With no value, only the exact parameter string "true" gives true.
			if (value == null)
			{
				if (parameter == null)
				{
					flag = false;
				}
				else
				{
					flag = parameter.Equals("true");
				}
			}
			else
			{
				// Compares against Boolean.ToString(), which gives "True", so the string "true"
				// gives false.
				flag = value.ToString().Equals("True");
			}

			return flag;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Throws when value is not a bool.
			return (bool)value;
		}
	}


}
