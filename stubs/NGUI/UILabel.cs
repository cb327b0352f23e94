// Stand-in for NGUI (UILabel, UIFont): a label that holds its text and, when it resizes freely,
// measures it in a plain way (see Measure).
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIFont : MonoBehaviour
{
}

public class UILabel : UIWidget
{
    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    /// <summary>NGUI's colour and style codes, which are not printed: [FF8000], [-], [b], [/url], [url=...].</summary>
    private static readonly Regex Codes = new Regex(@"\[(?:[0-9A-Fa-f]{6}|-|/?[bisuc]|/?su[bp]|/?url(?:=[^\]]*)?)\]");

    public UIFont bitmapFont;
    [SerializeField]
    private string mText = string.Empty;
    [SerializeField]
    private int mFontSize = 16;
    [SerializeField]
    private Overflow mOverflow = Overflow.ShrinkContent;

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? string.Empty;
            Measure();
        }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set
        {
            mFontSize = value;
            Measure();
        }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set
        {
            mOverflow = value;
            Measure();
        }
    }

    /// <summary>
    /// A label that resizes freely takes the size of its text: each printed character is half the
    /// font size wide, a full-width one (U+2E80 and up: CJK and the like) the whole font size; the
    /// widest line gives the width, the number of lines times the font size the height.
    /// </summary>
    private void Measure()
    {
        if (mOverflow != Overflow.ResizeFreely)
        {
            return;
        }
        string[] lines = Codes.Replace(mText, string.Empty).Split('\n');
        int widest = 0;
        foreach (string line in lines)
        {
            int halves = 0;
            foreach (char c in line)
            {
                halves += c >= '\u2E80' ? 2 : 1;
            }
            widest = Math.Max(widest, halves);
        }
        mWidth = (widest * mFontSize + 1) / 2;
        mHeight = lines.Length * mFontSize;
    }
}
