/*
 * Escapes a string for transport. ASCII letters, digits and * + - . / @ _ pass through unchanged.
 * Other characters below 256 become %XX, and the rest become %uXXXX, both in uppercase hex. Null
 * or empty input is returned unchanged.
 */
using System.Text;

namespace norletia.unity.x
{
	public class EscapeUnicode
	{
		public EscapeUnicode()
		{
		}
		
		public static string escape(string str)
		{
			if (str == null || str.Length == 0) 
			{
				return str;
			}
			string base16 = "0123456789ABCDEF";
			int lenght = str.Length;
			StringBuilder sb = new StringBuilder(lenght * 2);
			for(int i = -1; ++i < lenght;) 
			{
				char current = str[i];
				int intValue = (int) current;
				if ((65 <= intValue && intValue <= 90) 
				    || (97 <= intValue && intValue <= 122) 
				    || (48 <= intValue && intValue <= 57)) 
				{
					sb.Append(current);
					continue;
				}
				
				switch (current) 
				{
				case '*': 
				case '+': 
				case '-': 
				case '.': 
				case '/': 
				case '@': 
				case '_': 
					sb.Append(current);
					continue;
				}

				sb.Append('%');
				if (intValue < 256) {
					sb.Append(base16[intValue / 16]);
					// For é (233): 233 / 16 = 14 and 233 % 16 = 9, giving %E9.
					current = base16[intValue % 16];
				}
				else {
					sb.Append('u');
					// Each shift selects one four-bit digit, from high to low, and % 16 keeps it
					// in 0..15.
					sb.Append(base16[(intValue >> 12) % 16]);
					sb.Append(base16[(intValue >>  8) % 16]);
					sb.Append(base16[(intValue >>  4) % 16]);
					current = base16[intValue % 16];
				}
				sb.Append(current);
			}
			return sb.ToString();
		}
	}
}
