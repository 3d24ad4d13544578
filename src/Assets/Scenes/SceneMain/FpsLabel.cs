using UnityEngine;
using System.Collections;

public class FpsLabel : MonoBehaviour
{
    public tk2dTextMesh TextFps;
    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float frequency = 0.1F; // The update frequency of the fps
    private int nbDecimal = 1; // How many decimal do you want to display
    public string sFPS = string.Empty;

    public float theFrameRate;
    
    void Start()
    {
        StartCoroutine(FPS());
    }

    void Update()
    {
        // Each frame adds its instantaneous rate; dividing by frames gives the mean for the
        // window. Example: 6 frames at 60 fps average to 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
    }

    IEnumerator FPS()
    {
        while (true)
        {
            // Update the FPS
            float fps = (frames > 0) ? accum / frames : 0f;
            theFrameRate = fps;
            // With nbDecimal 1 the format is "f1", e.g. 59.8.
            sFPS = fps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));

            accum = 0.0F;
            frames = 0;

            yield return new WaitForSeconds(frequency);
        }
    }
}
