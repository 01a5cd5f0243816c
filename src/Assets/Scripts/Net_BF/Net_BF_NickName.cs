/*
 * Validates a player nickname by its length and by rejecting punctuation, symbols and several
 * Unicode ranges, then leaves the final character check to SETextMesh.
 */
using UnityEngine;

public class NickName
{
    /// <summary>
    /// Bounds are inclusive: lengths 3 through 10 pass, so abc passes while a 2- or 11-character
    /// name fails.
    /// </summary>
    private static int Min = 3;
    private static int Max = 10;
    //Length check
    public static bool CheckLength(string text)
    {
        if (text.Length < Min || text.Length > Max)
            return false;
        return true;
    }

    //! Charactor check (English)
    public static bool CheckCharset(string text)
    {
        // Any rejected character ends the check with false, and the SETextMesh check runs only
        // when every character passes the ranges here; an empty string skips the loop.
        foreach (char iter in text)
        {
            // Space through slash, colon through at sign, and left bracket through backquote are
            // refused, which leaves ASCII digits and letters; the next range begins at the left
            // brace.
            if (' ' <= iter && iter <= '/')
                return false;
            if (':' <= iter && iter <= '@')
                return false;
            if ('[' <= iter && iter <= '`')
                return false;
            if ('{' <= iter && iter <= '\u303f')
                return false;				//! Japanese Punctuation					
            if ('\u3099' <= iter && iter <= '\u309e')
                return false;				//! Japanese Variant
            if ('\u30fb' <= iter && iter <= '\u30fe')
                return false;				//! Japanese KATAKANA-HIRAGANA
            if ('\uFB00' <= iter && iter <= '\uFF65')
                return false;				//! Japanese CJK COMPATIBILITY

            if ('\uFF9E' <= iter && iter <= '\uFFFD')
                return false;				//! other characters
        }

        return SETextMesh.ContainCharacter(text);
    }

    public static string MakeUserNameForFont(string text)
    {
        return text;
    }
}
