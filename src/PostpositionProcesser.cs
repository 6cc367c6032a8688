/*
 * Replaces Korean particle markers such as "(을/를)" in a string with the form that fits the
 * preceding word. ConvertString fills the static marker map through Init on first use. For each
 * marker it checks the last Hangul syllable or digit before it: a final consonant selects szFirst,
 * and otherwise szSecond is used. An extra rule sends ㄹ-final words to "로".
 */
using System.Collections.Generic;

public class HANGUL_UNICODE_DEF
{
  public HANGUL_UNICODE_DEF()
  {
  }
	public static int UNICODE_0				= 0x0030;
	public static int UNICODE_9				= 0x0039;
	public static int HANGUL_UNICODE_START		= 0xAC00;
	public static int HANGUL_UNICODE_END		= 0XD7A3;
	public static int HANGUL_UNICODE_MAX		= (HANGUL_UNICODE_END - HANGUL_UNICODE_START);
}

public class postpositionInfo
{
  public postpositionInfo()
  {
  }
  public string szFirst;
  public string szSecond;
}

public class PostpositionProcesser
{
  private static Dictionary <string, postpositionInfo> m_mapPostposition = new Dictionary <string, postpositionInfo>();
  private static bool m_initialized = false;

  public PostpositionProcesser()
  {
  }

  /// <summary>
  /// Dictionary.Add throws on an existing key, so this must run only once; ConvertString guards it
  /// with m_initialized.
  /// </summary>
  public static void Init()
  {
    postpositionInfo tempInfo = null;
    tempInfo = new postpositionInfo();
    tempInfo.szFirst = "을";
    tempInfo.szSecond = "를";
    m_mapPostposition.Add("(을/를)", tempInfo);

    tempInfo = new postpositionInfo();
    tempInfo.szFirst = "이";
    tempInfo.szSecond = "가";
    m_mapPostposition.Add("(이/가)", tempInfo);

    tempInfo = new postpositionInfo();
    tempInfo.szFirst = "와";
    tempInfo.szSecond = "과";
    m_mapPostposition.Add("(와/과)", tempInfo);

    tempInfo = new postpositionInfo();
    tempInfo.szFirst = "은";
    tempInfo.szSecond = "는";
    m_mapPostposition.Add("(은/는)", tempInfo);

    tempInfo = new postpositionInfo();
    tempInfo.szFirst = "으로";
    tempInfo.szSecond = "로";
    m_mapPostposition.Add("(으로/로)", tempInfo);

    m_initialized = true;
  }

  public static void ConvertString(ref string szTarget)
  {
    if (!m_initialized) Init();
    Dictionary <string, postpositionInfo>.Enumerator iter = m_mapPostposition.GetEnumerator();

    int indexOfFind  = 0;
    int indexOfFind2  = 0;

    while (iter.MoveNext())
    {
      indexOfFind2 = indexOfFind = 0;

      while ( (indexOfFind = szTarget.IndexOf(iter.Current.Key, indexOfFind)) != -1)
      {
        bool haveJongSung;
        // Only the text since the previous replacement point is examined, and only its last Hangul
        // syllable or digit decides. "ABC(을/를)" contains neither, so it gets "를".
        string subStr = szTarget.Substring(indexOfFind2, indexOfFind - indexOfFind2);

        haveJongSung = HaveJongSung2(subStr);
        // For the "(으로/로)" marker, a ㄹ final or the digit 1, 7 or 8 takes "로": "1(으로/로)" becomes
        // "1로", while "3(으로/로)" becomes "3으로".
        if (haveJongSung && iter.Current.Key == "(으로/로)" && EndsWithRieul(subStr))
          haveJongSung = false;

        // After the marker is removed, the particle is inserted at the same index. The search
        // resumes there and cannot match the inserted text, which has no parenthesis.
        szTarget = szTarget.Remove(indexOfFind, iter.Current.Key.Length);

        if (haveJongSung)
        {
          szTarget = szTarget.Insert(indexOfFind, iter.Current.Value.szFirst);
        }
        else
        {
          szTarget = szTarget.Insert(indexOfFind, iter.Current.Value.szSecond);
        }

        indexOfFind2 = indexOfFind;
      }
    }
  }

  /// <summary>
  /// Unicode syllables from 0xAC00 come in runs of 28 final-consonant slots, where slot 0 means no
  /// final. For example, 0xAC80 gives 128 % 28 = 16, so it has a final.
  /// </summary>
  static private bool HaveJongSung1(long last)
  {
    long a = last - HANGUL_UNICODE_DEF.HANGUL_UNICODE_START;
    long b = a % 28L;

    if (b == 0)
      return false;

    return true;
  }
  static private bool HaveJongSung1_1(long last)
  {
    long a = last - HANGUL_UNICODE_DEF.UNICODE_0;

    // Only the digits 0, 1, 3, 6, 7 and 8 count as ending in a final consonant. Every other digit
    // takes the second form.
    switch(a)
    {
    case 0:
    case 1:
    case 3:
    case 6:
    case 7:
    case 8:
      return true;
    }

    return false;
  }

  /// <summary>
  /// Scans backwards for the first Hangul syllable or digit; slot 8 of the 28 finals is ㄹ. Returns
  /// false when neither a syllable nor a digit is found.
  /// </summary>
  static private bool EndsWithRieul(string wstr)
  {
    for (int i = (wstr.Length - 1); i >= 0; --i)
    {
      long ch = wstr[i];
      if (ch >= HANGUL_UNICODE_DEF.HANGUL_UNICODE_START && ch <= HANGUL_UNICODE_DEF.HANGUL_UNICODE_END)
        return ((ch - HANGUL_UNICODE_DEF.HANGUL_UNICODE_START) % 28L) == 8;
      if (ch >= HANGUL_UNICODE_DEF.UNICODE_0 && ch <= HANGUL_UNICODE_DEF.UNICODE_9)
        return ch == '1' || ch == '7' || ch == '8';
    }
    return false;
  }

  /// <summary>
  /// An empty string, or one without Hangul or digits, returns false and so selects the second
  /// form.
  /// </summary>
  static private bool HaveJongSung2(string wstr)
  {
    if (wstr.Length != 0)
    {
      long ch = 0;

      for (int i = (wstr.Length - 1); i >= 0; --i)
      {
        ch = wstr[i];
        if (ch >= HANGUL_UNICODE_DEF.HANGUL_UNICODE_START && ch <= HANGUL_UNICODE_DEF.HANGUL_UNICODE_END)
        {
          return HaveJongSung1(ch);
        }
        if (ch >= HANGUL_UNICODE_DEF.UNICODE_0 && ch <= HANGUL_UNICODE_DEF.UNICODE_9)
        {
          return HaveJongSung1_1(ch);
        }
      }
    }

    return false;
  }
}
