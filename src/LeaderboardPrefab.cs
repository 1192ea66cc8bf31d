/*
 * Holds the text and image references for one leaderboard row; Select recolours the selector image
 * and all three texts with the configured colours to mark the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPrefab : MonoBehaviour
{
    [Header("References")]
    public Text posText;
    public Text nameText;
    public Text scoreText;
    public Image selector;
    [Header("Colors")]
    public Color selectorColor = Color.white;
    public Color selectedTextColor = Color.black;

    public void Select()
    {
        selector.color = selectorColor;
        posText.color = nameText.color = scoreText.color = selectedTextColor;
    }
}
