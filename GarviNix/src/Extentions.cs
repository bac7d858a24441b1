/*
 * Case-insensitive string helpers that cut text at a marker or do a regex replacement.
 */
using System;

public static class Extentions
{
    /// <summary>
    /// Returns the text after the first case-insensitive match of Before, or s unchanged if absent;
    /// for example Hello World with o w matches at index 4 and returns orld.
    /// </summary>
    public static string ChopOffBefore(this string s, string Before)
    {
        int pos = s.ToUpper().IndexOf(Before.ToUpper());

        if (pos > -1)
        {
            return s.Substring(pos + Before.Length);
        }

        return s;
    }

    public static string ChopOffAfter(this string s, string After)
    {
        int pos = s.ToUpper().IndexOf(After.ToUpper());

        if (pos > -1)
        {
            return s.Substring(0, pos);
        }

        return s;
    }

    /// <summary>
    /// Pattern is a regular expression, not literal text; with no match Source comes back
    /// unchanged.
    /// </summary>
    public static string ReplaceIgnoreCase(this string Source, string Pattern, string Replacement)
    {
        if (System.Text.RegularExpressions.Regex.IsMatch(Source, Pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
        {
            Source = System.Text.RegularExpressions.Regex.Replace(Source, Pattern, Replacement, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
        return Source;
    }
}
