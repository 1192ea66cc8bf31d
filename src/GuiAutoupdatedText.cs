/*
 * Keeps text labels of three kinds (app version, player name, player ID) in a static registry
 * keyed by kind, so they can be updated together. Each label registers in Awake, fills itself with
 * the current value, and removes itself on destroy; Set pushes a new string to every registered
 * label of one kind. An empty value gives empty text; any other value gets the label's prefix in
 * front.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuiAutoupdatedText : MonoBehaviour
{
    static Dictionary<TextType, List<GuiAutoupdatedText>> instances;

    [SerializeField] TextType textType;
    [SerializeField] string prefix;
    [SerializeField] Text text;

#region Unity Engine
	void Awake()
	{
		// Lazy set-up, since Set may run before any label wakes.
		if (instances == null)
			Init();
		// NONE has no list in the registry, so such labels stay unregistered; indexing it would
		// throw.
		if (textType == TextType.NONE)
			return;
		instances[textType].Add(this);
		// Falls back to a Text on the same object when none is assigned.
		if (!text)
			text = GetComponent<Text>();
		if (text)
			switch (textType)
			{
				case TextType.Version:
					text.text = Text(Application.version);
					break;
				case TextType.PlayfabName:
					text.text = Text(PlayerData.Instance.Name);
					break;
				case TextType.PlayfabId:
					text.text = Text(PlayerData.Instance.PlayerId);
					break;
			}
	}

	void OnDestroy()
	{
		if (textType == TextType.NONE)
			return;
		instances[textType].Remove(this);
	}
#endregion

	string Text(string s)
	{
		return string.IsNullOrEmpty(s) ? string.Empty : prefix + s;
	}

    static void Init()
    {
        instances = new Dictionary<TextType, List<GuiAutoupdatedText>>();
        instances.Add(TextType.Version, new List<GuiAutoupdatedText>());
        instances.Add(TextType.PlayfabId, new List<GuiAutoupdatedText>());
        instances.Add(TextType.PlayfabName, new List<GuiAutoupdatedText>());
    }

    public static void Set(TextType textType, string s)
    {
        if (instances == null)
            Init();

        for (int i = 0; i < instances[textType].Count; i++)
        {
            if (instances[textType][i] != null)
            {
                if (instances[textType][i].text)
                    instances[textType][i].text.text = instances[textType][i].Text(s);
            }
            else
                instances[textType].Remove(instances[textType][i]);
        }
    }

    public enum TextType
    {
        NONE, Version, PlayfabName, PlayfabId
    }
}
