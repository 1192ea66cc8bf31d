/*
 * A Text component whose shown string comes from LocalizedString, using loc_Text as the key. The
 * getter always returns the lookup result and overwrites m_Text. The setter stores the lookup
 * result, then applies the given value, marking vertices and layout dirty when it differs.
 * RefreshText sets a new key and reassigns text.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/UITextLocalized"), RequireComponent(typeof(Text))]
public class UITextLocalized : Text {
    [SerializeField] public string loc_Text = string.Empty;
    /// <summary>
    /// Gets or sets the text used to display the label.
    /// Don't use this if you want to use keep updated with language changes.
    /// </summary>
    public override string text {
        get {
            // GetText returns the key itself when there is no entry, so this check covers only a
            // null result.
            string textLocalized = LocalizedString.GetText(loc_Text.Trim());
            if (textLocalized == null)
            {
                textLocalized = loc_Text;
            }
            m_Text = textLocalized;
            return m_Text;
        }
        set {
            string tempText = LocalizedString.GetText(loc_Text.Trim());
            if (tempText == null)
            {
                tempText = loc_Text;
            }
            m_Text = tempText;
    
            // Compares against the lookup result just stored, not the earlier text; an empty value
            // clears the text only when the lookup result is non-empty.
            if (string.IsNullOrEmpty(value)) {
                if (string.IsNullOrEmpty(m_Text))
                    return;
    
                m_Text = "";
                SetVerticesDirty();
            }
            else if (m_Text != value) {
                m_Text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }
    }

    public void RefreshText(string newText) {
        loc_Text = newText;
        RefreshText();
    }

    public void RefreshText() {
        // Assigns the lookup result, so the setter finds no change and the dirty calls below
        // trigger the redraw.
        text = LocalizedString.GetText(loc_Text.Trim());
        SetVerticesDirty();
        SetLayoutDirty();
    }
}
