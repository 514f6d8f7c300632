/*
 * Keeps one FPS overlay alive across scenes; F1 toggles it. The frame time shown is smoothed, not
 * raw.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    public static FPSDisplay fpsDisplay;

    float deltaTime= 0.0f;
    bool showFPS;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
        if (fpsDisplay == null)
        {
            fpsDisplay = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        // Each frame moves the average 10% toward the latest frame time. For example, an average
        // of 0.010 s and a 0.020 s frame gives 0.011 s.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        if (Input.GetKeyDown(KeyCode.F1))
        { 
            showFPS = !showFPS;
        }
    }

    void OnGUI()
    {
        if (!showFPS)
        {
            return;
        }
        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        // Integer division: at a height of 1080 the font is 21 px, and the label rect is 21 px
        // tall.
        style.fontSize = h * 2 / 100;
        style.normal.textColor = Color.white;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
