using UnityEngine;

/// <summary>
/// A label for rich text: RichLabelManager.ForMatColor turns its colour codes into NGUI's and wraps
/// the text in defaultColor.
/// </summary>
public class ExtendLabel : UILabel
{
    public Color defaultColor = new Color(1f, 1f, 1f);
}
