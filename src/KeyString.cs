/*
 * Helpers for key strings built from a 30-character alphabet: a cyclic shift of characters within
 * that alphabet, the digit count of the largest key number in that base, and adding or removing
 * the display dashes.
 */
using System;
using UnityEngine;

public static class KeyString {
  public const string AllowedChars = "ABCDEFGHJKLMNPQRSTUVXYZ3456789";
  public const int KeyNumberMax = 9999999;

  public static string IncreaseCharValue(string chars, int amount) {
    // Negative shifts are made non-negative by adding the alphabet length, so -1 becomes 29, which
    // wraps to the same result.
    while (amount < 0) {
      amount += AllowedChars.Length;
    }

    string result = string.Empty;
    foreach (char c in chars) {
      // Shifting wraps around: Z is at index 22, so an amount of 8 gives index 30 % 30 = 0, which
      // is A.
      result += AllowedChars[(AllowedChars.IndexOf(c) + amount) % AllowedChars.Length];
    }

    return result;
  }

  public static int GetKeyNumberLength() {
    return Converter.Convert(NumberBases.Decimal, NumberingSchemes.ZeroToZ, AllowedChars.Length, NumberingSchemes.ZeroToZ, KeyNumberMax.ToString()).Length;
  }

  public static string Humanize(string key) {
    key = key.Insert(5, "-");
    // The second index counts the first dash, so a 15-character key becomes three groups of five
    // joined by dashes.
    key = key.Insert(10, "-");
    return key;
  }

  public static string Dehumanize(string key) {
    return key.Replace("-", string.Empty);
  }
}

class InvalidKeyException : Exception {
  public InvalidKeyException() {
  }
}
