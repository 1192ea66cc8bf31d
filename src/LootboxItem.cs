using UnityEngine;

/// <summary>
/// The menu's view of one lootbox slot (Lootbox.GUI).
/// </summary>
public class LootboxItem : MonoBehaviour
{
}
