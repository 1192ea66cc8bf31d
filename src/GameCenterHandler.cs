/*
 * Exposes the most recently awakened GameCenterHandler through the static instance field.
 */
using UnityEngine;

public class GameCenterHandler : MonoBehaviour
{
	public static GameCenterHandler instance;

	void Awake ()
	{
		instance = this;
	}
}
