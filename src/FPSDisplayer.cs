/*
 * Shows a frames-per-second readout on the serialized tk2dTextMesh or, when that is unset, on a
 * GUIText on the same object, and tints it by speed. Start checks that one of the two exists and
 * starts the countdown. Update adds up per-frame rates and writes their average each time
 * updateInterval seconds run out. The whole object is deactivated whenever GameInfo.Instance is
 * missing or its ShowFPS flag is off.
 */
using UnityEngine;

public class FPSDisplayer : MonoBehaviour
{
    public float updateInterval = 0.5f;

    private float accum = 0;
    // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

    [SerializeField]
    private tk2dTextMesh FPS_Text;

    void Start()
    {
        if (!GetComponent<GUIText>() && FPS_Text == null)
        {
            Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
            enabled = false;
            return;
        }

        if (FPS_Text == null)
        {
            GetComponent<GUIText>().pixelOffset = new Vector2(Screen.width * 0.8f, Screen.height * 0.9f);
            GetComponent<GUIText>().fontSize = (int)(Screen.width * 0.04f);
        }

        timeleft = (updateInterval);

        if (GameInfo.Instance == null || !GameInfo.Instance.ShowFPS)
            gameObject.SetActive(false);
    }

    void Update()
    {
        if (GameInfo.Instance == null || !GameInfo.Instance.ShowFPS)
            gameObject.SetActive(false);

        if (FPS_Text != null || GetComponent<GUIText>() != null)
        {
            timeleft -= Time.deltaTime;
            // Adds this frame's rate scaled by time scale; with deltaTime 0.02 at timeScale 1 it
            // adds 50, and frames of 50 and 48 average to 49 FPS.
            accum += Time.timeScale / Time.deltaTime;
            ++frames;
            if (timeleft <= 0.0)
            {
                var fps = accum / frames;
                string format = System.String.Format("{0:F2} FPS", fps);

                if (FPS_Text != null)
                {
                    FPS_Text.text = format;
                    // Below 10 FPS is red, from 10 up to 30 is yellow, and 30 or more is green.
                    if (fps < 10)
                        FPS_Text.color = Color.red;
                    else if (fps < 30)
                        FPS_Text.color = Color.yellow;
                    else
                        FPS_Text.color = Color.green;
                }
                else
                {
                    GetComponent<GUIText>().text = format;
                    if (fps < 10)
                        GetComponent<GUIText>().material.color = Color.red;
                    else if (fps < 30)
                        GetComponent<GUIText>().material.color = Color.yellow;
                    else
                        GetComponent<GUIText>().material.color = Color.green;
                }

                // Resetting all three starts a fresh window, so each readout covers only the last
                // interval.
                timeleft = updateInterval;
                accum = 0;
                frames = 0;
            }
        }
    }
}
