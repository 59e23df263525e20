/*
 * Freeze turns a Hashtable into text by walking it recursively in Write, which appends every value
 * to one StringBuilder. Thaw reverses this with a recursive reader in which Read, ReadWord,
 * ReadString, Next and Expect all advance one shared position passed by ref. Keys go through the
 * same Write and Read as values, so a key may be of any supported type. Each reader skips
 * whitespace before its token, so spaced or indented text thaws too. Malformed text ends in a
 * FormatException, and an unsupported value in an ArgumentException.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Plain text form of a Hashtable. Values: "text", true/false, null, 12 (int), 1.5f (float),
/// Vector3(x,y,z), DateTime("round-trip date"), {key:value,...} (Hashtable).
/// Enums are written as their int and read back as int.
/// </summary>
public static class Store {
	public static string Freeze(Hashtable data) {
		StringBuilder text = new StringBuilder();
		Write(text, data);
		return text.ToString();
	}
	
	public static object Thaw(string frozen) {
		int position = 0;
		object value = Read(frozen, ref position);
		SkipSpace(frozen, ref position);
		// One value must fill the whole text: "12 13" reads 12, skips the space and fails here at
		// position 3.
		if(position != frozen.Length) {
			throw new FormatException("Store: unexpected text at " + position);
		}
		return value;
	}
	
	private static void Write(StringBuilder text, object value) {
		if(value == null) {
			text.Append("null");
		}
		else if(value is string) {
			WriteString(text, (string)value);
		}
		else if(value is bool) {
			text.Append((bool)value ? "true" : "false");
		}
		else if(value is int || value is Enum) {
			// Enums go through Convert.ToInt32, so one whose value lies outside the int range
			// throws OverflowException; long, double and other numeric types fall through to the
			// ArgumentException.
			text.Append(Convert.ToInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
		}
		else if(value is float) {
			// The f suffix is what makes Read return a float: a float 2 is written 2f, so it does
			// not thaw as the int 2.
			text.Append(WriteFloat((float)value)).Append('f');
		}
		else if(value is DateTime) {
			text.Append("DateTime(");
			// The "o" round-trip format keeps the DateTimeKind, which Read restores with
			// DateTimeStyles.RoundtripKind.
			WriteString(text, ((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
			text.Append(')');
		}
		else if(value is Vector3) {
			Vector3 v = (Vector3)value;
			// The components carry no f because the Vector3 branch of Read parses each one with
			// ReadFloat directly.
			text.Append("Vector3(").Append(WriteFloat(v.x)).Append(',').Append(WriteFloat(v.y)).Append(',').Append(WriteFloat(v.z)).Append(')');
		}
		else if(value is Hashtable) {
			text.Append('{');
			bool first = true;
			// Entries come out in the Hashtable's enumeration order, so two equal tables need not
			// freeze to the same text.
			foreach(DictionaryEntry entry in (Hashtable)value) {
				if(!first) {
					text.Append(',');
				}
				first = false;
				Write(text, entry.Key);
				text.Append(':');
				Write(text, entry.Value);
			}
			text.Append('}');
		}
		else {
			throw new ArgumentException("Store cannot freeze a " + value.GetType());
		}
	}
	
	private static string WriteFloat(float value) {
		// The round-trip format gives digits that parse back to the same float.
		return value.ToString("R", CultureInfo.InvariantCulture);
	}
	
	private static void WriteString(StringBuilder text, string value) {
		text.Append('"');
		foreach(char c in value) {
			switch(c) {
			case '"': text.Append("\\\""); break;
			case '\\': text.Append("\\\\"); break;
			case '\n': text.Append("\\n"); break;
			case '\r': text.Append("\\r"); break;
			case '\t': text.Append("\\t"); break;
			default:
				if(c < ' ') {
					text.Append("\\u").Append(((int)c).ToString("x4"));
				}
				else {
					text.Append(c);
				}
				break;
			}
		}
		text.Append('"');
	}
	
	private static object Read(string text, ref int position) {
		SkipSpace(text, ref position);
		if(position >= text.Length) {
			throw new FormatException("Store: text ends where a value is expected");
		}
		
		char c = text[position];
		if(c == '"') {
			return ReadString(text, ref position);
		}
		if(c == '{') {
			position++;
			Hashtable table = new Hashtable();
			if(!Next(text, ref position, '}')) {
				// Each pass reads a key, a ':' and a value, then stops at '}' or requires a ','. A
				// trailing comma, as in {1:2,}, fails in ReadWord because '}' starts no word. A
				// repeated key keeps its last value, and a null key throws ArgumentNullException
				// from the Hashtable.
				do {
					object key = Read(text, ref position);
					Expect(text, ref position, ':');
					table[key] = Read(text, ref position);
				} while(!Next(text, ref position, '}') && Expect(text, ref position, ','));
			}
			return table;
		}
		
		string word = ReadWord(text, ref position);
		switch(word) {
		case "null": return null;
		case "true": return true;
		case "false": return false;
		case "Vector3":
			Expect(text, ref position, '(');
			float x = ReadFloat(ReadWord(text, ref position));
			Expect(text, ref position, ',');
			float y = ReadFloat(ReadWord(text, ref position));
			Expect(text, ref position, ',');
			float z = ReadFloat(ReadWord(text, ref position));
			Expect(text, ref position, ')');
			return new Vector3(x, y, z);
		case "DateTime":
			Expect(text, ref position, '(');
			SkipSpace(text, ref position);
			DateTime date = DateTime.Parse(ReadString(text, ref position), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			Expect(text, ref position, ')');
			return date;
		}
		// Any other word ending in f is read as a float and the rest must be an int, so a word
		// such as abc fails in int.Parse with a FormatException.
		if(word.EndsWith("f")) {
			return ReadFloat(word.Substring(0, word.Length - 1));
		}
		return int.Parse(word, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}
	
	private static float ReadFloat(string word) {
		return float.Parse(word, NumberStyles.Float, CultureInfo.InvariantCulture);
	}
	
	private static string ReadWord(string text, ref int position) {
		SkipSpace(text, ref position);
		int start = position;
		// A word ends at whitespace or at any of these delimiters, so 1.5f,2 yields 1.5f and
		// leaves the comma.
		while(position < text.Length && "{}[](),:\"".IndexOf(text[position]) < 0 && !char.IsWhiteSpace(text[position])) {
			position++;
		}
		if(position == start) {
			throw new FormatException("Store: value expected at " + start);
		}
		return text.Substring(start, position - start);
	}
	
	private static string ReadString(string text, ref int position) {
		Expect(text, ref position, '"');
		StringBuilder value = new StringBuilder();
		while(true) {
			if(position >= text.Length) {
				throw new FormatException("Store: unterminated string");
			}
			char c = text[position++];
			if(c == '"') {
				return value.ToString();
			}
			if(c != '\\') {
				value.Append(c);
				continue;
			}
			char escaped = text[position++];
			// After a backslash, n, r, t and u are decoded and any other character stands for
			// itself, which turns \" and \\ back into a quote and a backslash.
			switch(escaped) {
			case 'n': value.Append('\n'); break;
			case 'r': value.Append('\r'); break;
			case 't': value.Append('\t'); break;
			case 'u':
				value.Append((char)int.Parse(text.Substring(position, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
				position += 4;
				break;
			default: value.Append(escaped); break;
			}
		}
	}
	
	private static bool Next(string text, ref int position, char c) {
		SkipSpace(text, ref position);
		if(position < text.Length && text[position] == c) {
			position++;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Expect always returns true when it returns, so it can sit in the loop condition of the table
	/// reader.
	/// </summary>
	private static bool Expect(string text, ref int position, char c) {
		if(!Next(text, ref position, c)) {
			throw new FormatException("Store: '" + c + "' expected at " + position);
		}
		return true;
	}
	
	private static void SkipSpace(string text, ref int position) {
		while(position < text.Length && char.IsWhiteSpace(text[position])) {
			position++;
		}
	}
}
