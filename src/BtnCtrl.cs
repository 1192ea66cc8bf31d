/*
 * An on-screen button that passes press and release to ButtonsController under inputKey. By
 * default it sends 1 on press and 0 on release, since pointerUpValue starts at 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class BtnCtrl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private string inputKey = "BTN";
    [SerializeField]
    private float pointerDownValue = 1f;
    [SerializeField]
    private float pointerUpValue;

    public void OnPointerDown(PointerEventData eventData)
    {
        ButtonsController.SetInput(inputKey, pointerDownValue);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ButtonsController.SetInput(inputKey, pointerUpValue);
    }
}
