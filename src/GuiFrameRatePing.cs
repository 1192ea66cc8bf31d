/*
 * Shows the app version and a frames-per-second reading in a UI Text, refreshed every
 * updateInterval seconds and coloured by how low the rate is. Awake registers the static Instance
 * and finds the Text, and turns the component off when there is no Text or in a non-debug build.
 * Update gathers per-frame samples and rebuilds the label when the interval runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiFrameRatePing : MonoBehaviour
{
    [SerializeField]
    private float updateInterval = 0.5f;

    public static GuiFrameRatePing Instance { get { return instance; } }
    private static GuiFrameRatePing instance = null;

    private float accum = 0;
    private int frames = -1;
    private float timeleft;
    public Text textGUI;
    private int pings = -1;

    private void Awake()
    {
        instance = this;

        if (!textGUI)
        {
            textGUI = GetComponent<Text>();
        }

        if (!textGUI)
        {
            enabled = false;
            return;
        }
        else
        {
            if (!Debug.isDebugBuild)
                this.enabled = false;
        }
    }

    private void Start()
    {
	}

    private void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds the scaled instantaneous rate; for example, timeScale 1 at 0.02 s adds 50, and
        // dividing the sum by frames gives the average.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // timeleft starts at 0, so the very first Update draws a label at once; frames is 0 then,
        // so fps falls back to 1 / deltaTime.
        if (timeleft <= 0.0)
        {
            float ping = pings > 0 ? accum / pings : 0f;
            float fps = frames > 0 ? accum / frames : 1f / Time.deltaTime;

            string text =
                Application.version +
                " | FPS: " + string.Format("{0:F0}", fps) + (QualitySettings.vSyncCount > 0 ? " vSync" : Application.targetFrameRate > 0 ? " target" : string.Empty) +
                (ping > 0f ? " | Ping: " + (ping > 0f ? ping.ToString() : "N/D") : string.Empty);

            textGUI.text = text;

            // For fps alone: below 10 is red, below 30 orange, below 50 yellow, and anything
            // higher green; 45 fps shows yellow.
            if (fps < 10 || ping > 6)
                textGUI.color = Color.red;
            else if (fps < 30 || ping > 3)
                textGUI.color = new Color(1, .5f, 0);
            else if (fps < 50 || ping > 2)
                textGUI.color = Color.yellow;
            else
                textGUI.color = Color.green;

            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
}
