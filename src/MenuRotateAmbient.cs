/*
 * Spins the stage around z by the horizontal drag delta times speed and stores that delta,
 * negated, as direction. On frames without a drag, Update moves direction toward ±1 by 0.25 per
 * frame and keeps rotating at that rate. A direction of exactly 0 becomes 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class MenuRotateAmbient : MonoBehaviour, IDragHandler
{
    public GameObject stage;
    private float direction;
    private Vector3 oldMousePosition;
    private bool pointerDown;
    private float speed = 0.1f;

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 currentPos = eventData.delta;
        direction = -currentPos.x;

        stage.transform.Rotate(0f, 0f, -currentPos.x * speed);

        pointerDown = true;
    }

    void Update()
    {
        if (!pointerDown)
        {
            if (direction < 0)
            {
                if (direction < -1)
                {
                    direction += 0.25f;
                }
                else
                {
                    direction = -1;
                }
            }
            else
            {
                if (direction > 1)
                {
                    direction -= 0.25f;
                }
                else
                {
                    direction = 1;
                }
            }

            stage.transform.Rotate(0f, 0f, direction * speed);
        }
        // Cleared every frame, so it only marks a drag in the current frame.
        pointerDown = false;
    }
}
