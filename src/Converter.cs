using System.Collections.Generic;

public enum NumberBases {
	Decimal = 10
}

public enum NumberingSchemes {
	ZeroToZ
}

/// <summary>
/// Writes a whole number given in one base in another, e.g. 9999999 in base 30 is "CAB39" with
/// the digits 0-9 then A-Z.
/// </summary>
public static class Converter {
	private static readonly Dictionary<NumberingSchemes, string> digits = new Dictionary<NumberingSchemes, string>() {
		{ NumberingSchemes.ZeroToZ, "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ" }
	};

	public static string Convert(NumberBases fromBase, NumberingSchemes fromScheme, int toBase, NumberingSchemes toScheme, string value) {
		string fromDigits = digits[fromScheme];
		long number = 0;
		foreach(char digit in value.ToUpperInvariant()) {
			number = number * (int)fromBase + fromDigits.IndexOf(digit);
		}

		string toDigits = digits[toScheme];
		string result = string.Empty;
		do {
			result = toDigits[(int)(number % toBase)] + result;
			number /= toBase;
		} while(number > 0);
		return result;
	}
}
