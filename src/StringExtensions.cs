/*
 * Extension methods that compare strings ignoring case, send a string to a SmartLocalization key lookup, to the Hindi or Arabic
 * shaping fixers, or reverse its characters.
 */
using System;

public static class StringExtensions {

    public static bool EqualsIgnoreCase(this string a, string b) {
        return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    public static string Localize(this string key) {
        return SmartLocalization.LanguageManager.Instance.GetTextValue(key);
    }
    
    public static string Reverse(this string s) {
        char[] charArray = s.ToCharArray();
        Array.Reverse(charArray);
        return new string(charArray);
    }

    public static string ApplyHindiLigatures(this string s)
    {
        return HindiSupport.HindiFixer.Fix(s);
    }
    
    public static string ApplyArabicLigatures(this string s)
    {
        return ArabicSupport.ArabicFixer.Fix(s, true, true);
    }
    
    /// <summary>
    /// Shaping runs first, so the reversal acts on the already-joined Arabic glyph characters.
    /// </summary>
    public static string ApplyArabicLigaturesAndReverse(this string s)
    {
        return s.ApplyArabicLigatures().Reverse();
    }
}
