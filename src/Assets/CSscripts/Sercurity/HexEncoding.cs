using System.Collections.Generic;

public class HexEncoding
{
	// Hex text to bytes, two digits a byte. Characters that are not hex digits are skipped and counted in
	// discarded, and so is a last digit left without a partner.
	public static byte[] GetBytes(string hexString, out int discarded)
	{
		discarded = 0;
		List<int> digits = new List<int>();

		if (hexString != null)
		{
			for (int i = 0; i < hexString.Length; i++)
			{
				int d = hexDigit(hexString[i]);
				if (d < 0)
				{
					discarded++;
				}
				else
				{
					digits.Add(d);
				}
			}
		}

		if (digits.Count % 2 != 0)
		{
			digits.RemoveAt(digits.Count - 1);
			discarded++;
		}

		byte[] bytes = new byte[digits.Count / 2];
		for (int i = 0; i < bytes.Length; i++)
		{
			bytes[i] = (byte)((digits[i * 2] << 4) | digits[i * 2 + 1]);
		}

		return bytes;
	}

	private static int hexDigit(char c)
	{
		if (c >= '0' && c <= '9')
		{
			return c - '0';
		}
		if (c >= 'a' && c <= 'f')
		{
			return c - 'a' + 10;
		}
		if (c >= 'A' && c <= 'F')
		{
			return c - 'A' + 10;
		}
		return -1;
	}
}
