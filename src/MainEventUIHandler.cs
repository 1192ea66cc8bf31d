/*
 * Only holds inspector references: an icon, a number text and an animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainEventUIHandler : MonoBehaviour
{
	[Header("UI")]
	public Image icon;
	public Text number;
	public Animation anim;
}
