/*
 * Holds one localized text table entry. Load reads its colors and outline settings, then reads
 * five per-language blocks: it keeps the strings, font size and font index of one language and
 * skips the rest. The static current language chooses that block for each later load, and setting
 * it pushes a numeric locale code to the notification manager. Loaded strings are read back by
 * index, at random, split by lines or formatted with arguments. SetAppendFormatString overwrites a
 * stored string with its formatted result.
 */
using UnityEngine;
using System;

public class BF2TableElementString : BF2TableElement
{
    private string[]	strings;
    public	sbyte	fontIndex;
    public	int		fontSize;
    public	bool	bRichText;
    public	Color	color;
    public	Color	colorOutline;
    public	float	fOutlineThickness;
    public	STRING_STYLE style;
    public  STRING_OUTLINE_STYLE styleOutline;

    /// <summary>
    /// Shared by all instances, and Load compares it with each block's position, so it must be set
    /// before table data is loaded. Strings loaded earlier keep their old language.
    /// </summary>
    static private STRING_LANGUAGE currentLanguage = STRING_LANGUAGE.ENGLISH;
    public  static STRING_LANGUAGE CurrentLanguage
    {
        get { return currentLanguage; }
        set {
                currentLanguage = value;
                if (SENotificationManager.shared != null)
                {
                    SENotificationManager.shared.SetLocaleCode(LocaleCode);
                }
            }
    }

    static public byte LocaleCode 
    {
        get
        {
            // Languages not listed keep this default, which is the same code as English. For
            // example, JAPANESE gives 3 and any unlisted value gives 2.
            byte localeCode = 2;
            if (CurrentLanguage == STRING_LANGUAGE.HANGUL)
            {
                localeCode = 1;
            }
            else if (CurrentLanguage == STRING_LANGUAGE.ENGLISH)
            {
                localeCode = 2;
            }
            else if (CurrentLanguage == STRING_LANGUAGE.JAPANESE)
            {
                localeCode = 3;
            }
            else if (CurrentLanguage == STRING_LANGUAGE.CHINESE_TRADITIONAL)
            {
                localeCode = 4;
            }
            else if (CurrentLanguage == STRING_LANGUAGE.CHINESE)
            {
                localeCode = 5;
            }

            return localeCode;
        }
    }

    public string[] Strings { get { return strings; } set { strings = value; } }

    /// <summary>
    /// Builds an entry in code rather than from data, holding a single string so GetString returns
    /// it; colors and styles keep their default values.
    /// </summary>
    static public BF2TableElementString MakeVirtualTable(string str, int fontIndex, int size)
    {
        BF2TableElementString virtualTable = new BF2TableElementString();
        virtualTable.strings = new string[1] { str };
        virtualTable.fontIndex = (sbyte)fontIndex;
        virtualTable.fontSize = size;
        return virtualTable;
    }

    public override TABLE_ELEMENT_TYPE GetElementType()
    {
        return TABLE_ELEMENT_TYPE.STRING;
    }

    public override void Load(SEBinaryReader br)
    {
        base.Load(br);

        // When true, this entry loads the English block whatever the current language is.
        Boolean forced = br.ReadBoolean();
        uint int32Color = br.ReadUInt32();
        // The main color is packed as ARGB, so 0xFF336699 gives r=0.2, g=0.4, b=0.6 and a=1.
        color = new Color((float)((int32Color >> 16) & 0xff) / 255f, (float)((int32Color >> 8) & 0xff) / 255f, (float)((int32Color >> 0) & 0xff) / 255f, (float)((int32Color >> 24) & 0xff) / 255f);

        int32Color = br.ReadUInt32();
        // The outline color swaps the red and blue bytes compared with the main color, so the same
        // 0xFF336699 here gives r=0.6, g=0.4, b=0.2 and a=1.
        colorOutline = new Color((float)((int32Color >> 0) & 0xff) / 255f, (float)((int32Color >> 8) & 0xff) / 255f, (float)((int32Color >> 16) & 0xff) / 255f, (float)((int32Color >> 24) & 0xff) / 255f);

        style = (STRING_STYLE)br.ReadUInt32();

        // The stored style is still read above so the reader moves past it, but the field ends up
        // NONE.
        style = STRING_STYLE.NONE;

        styleOutline = (STRING_OUTLINE_STYLE)br.ReadUInt32();

        bRichText = br.ReadBoolean();
        // Stored as an integer and converted to float, so the thickness has no fractional part.
        fOutlineThickness = (float)br.ReadUInt32();
        br.SeekUInt32();

        STRING_LANGUAGE loadLanguage = currentLanguage;
        if (forced)
        {
            loadLanguage = STRING_LANGUAGE.ENGLISH;
        }

        // Any exception while reading the language blocks is swallowed, and the fields keep
        // whatever was read up to that point.
        try
        {
            // Five language blocks follow in fixed order. The block whose position equals the
            // language's enum value is read, and the others are skipped field by field so that the
            // next block starts at the right place.
            for (int lang = 0; lang < 5; lang++)
            {
                if (lang == (int)loadLanguage)
                {
                    int nStrings = br.ReadInt32();
                    strings = new string[nStrings];
                    // Font size is stored as a float and truncated toward zero, so 18.9 becomes
                    // 18.
                    fontSize = (int)br.ReadSingle();
                    for (int stringIndex = 0; stringIndex < nStrings; stringIndex++)
                    {
                        strings[stringIndex] = br.ReadBinaryString();
                    }
                    fontIndex = br.ReadSByte();
                }
                else
                {
                    int nStrings = br.ReadInt32();
                    br.SeekSingle();
                    for (int stringIndex = 0; stringIndex < nStrings; stringIndex++)
                    {
                        br.SeekBinaryString();
                    }
                    br.SeekSByte();
                }
            }
        }
        catch
        {
        }
    }

    public int GetRandomIndex()
    {
        // Returns 0 for an empty list. Otherwise the int overload of Random.Range excludes its
        // upper bound, giving 0 to Length-1.
        if (strings.Length == 0)
            return 0;
        return UnityEngine.Random.Range(0, strings.Length);
    }

    public string GetRandomString()
    {
        if (strings.Length == 0)
            return string.Empty;
        int index = UnityEngine.Random.Range(0, strings.Length);
        return strings[index];
    }

    /// <summary>
    /// Builds a rich-text color tag in RRGGBBAA order. For example, color (1, 0.5, 0, 1) gives
    /// color=#FF7F00FF, because 0.5*255 truncates to 127.
    /// </summary>
    public static string GetRichColorString(string str, Color color)
    {
        string strA = ((int)(color.a * 255)).ToString("X02");
        string strR = ((int)(color.r * 255)).ToString("X02");
        string strG = ((int)(color.g * 255)).ToString("X02");
        string strB = ((int)(color.b * 255)).ToString("X02");

        return "<color=#" + strR + strG + strB + strA + ">" + str + "</color>";
    }

    public string[] GetString_Split_LineDelimiter()
    {
        // An empty list yields one empty line rather than an empty array, so callers can index 0
        // either way.
        if (strings.Length == 0)
            return new string[1] { string.Empty };
        return this.strings[0].Split('\n');
    }
    public string GetString_Without_LineDelimiter()
    {
        if (strings.Length == 0)
            return string.Empty;
        return this.strings[0].Replace("\n", string.Empty);
    }
    public string GetString()
    {
        if (strings.Length == 0)
            return string.Empty;
        return this.strings[0];
    }
    public string GetString(int index)
    {
        // Out-of-range indexes, including negative ones, return an empty string instead of
        // throwing.
        if (index < 0 || index >= strings.Length)
            return string.Empty;
        return this.strings[index];
    }

    public static BF2TableElementString GetTable(uint tableID)
    {
        return BF2Table.shared.GetElement_STRING(tableID);
    }

    /// <summary>
    /// Replaces the template at index with its formatted text, so a later format call on the same
    /// index works on the already formatted string.
    /// </summary>
    public void SetAppendFormatString(byte index, params object[] objs)
    {
        strings[index] = AppendFormat(index, objs);
    }

    /// <summary>
    /// Any formatting failure, such as a template expecting more arguments than given, falls back
    /// to GetString. That returns the unformatted text, or an empty string if the index is out of
    /// range.
    /// </summary>
    public string AppendFormat(byte index, params object[] objs)
    {
        try
        {
            string strFormat = strings[index];

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat(strFormat, objs);
            return sb.ToString();
        }
        catch (Exception)
        {
            return GetString(index);
        }
    }

}
