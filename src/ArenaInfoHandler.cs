/*
 * Fills an arena information panel. Start pairs each arena record, in the dictionary's enumeration
 * order, with the reward row and marker icon at the same index, and shows the marker only for the
 * player's current arena. OnEnable refreshes the trophy count each time the panel opens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArenaInfoHandler : MonoBehaviour {


    public List<RewardTuplaHandler> tuplaPrefab;
    public List<GameObject> iconList;
    public Text trophyTxt;

    // Use this for initialization
    void Start () {

		int i= 0;
        // Rows and icons are matched by position, so both lists need at least as many entries as
        // there are arenas, or indexing throws.
        foreach (MultiplayerArenaData data in MultiplayerArenaData.objectList.Values)
        { 
            tuplaPrefab[i].SetTupla(data);
            
            if (data.id == PlayerData.Arena.id)
            {
                iconList[i].SetActive(true);
            }
            
            else
            {
                iconList[i].SetActive(false);
            }

			i++;
        }
    }

    private void OnEnable()
    {
        trophyTxt.text = PlayerData.Trophies.ToString();
    }


    public void BackClick()
    {
        AudioManager.playEffect("Click_back");
        gameObject.SetActive(false);
    }
}
