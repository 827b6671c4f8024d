/*
 * Keeps a rolling window of the last 256 frame times, shows it as on-screen text and a graph, and
 * survives scene loads. Awake fills the window and creates the texture. Update drops the oldest
 * sample, appends the newest and redraws the texture. OnGUI prints the average, min, max and
 * spread, then draws the texture.
 */
using UnityEngine;
using System.Collections.Generic;

public class JitterFPS : MonoBehaviour
{

    private readonly static Color colorDarkGrey = new Color(0.3f, 0.3f, 0.3f);

    private const int pixelWidth = 256;
    private const int pixelHeight = 128;
    private Texture2D texture2D;

    /// <summary>
    /// Frame time that maps to the top of the graph; 0.05 s is 50 ms, and longer frames are clamped
    /// to the top row.
    /// </summary>
    private const float deltaTimeMax = 0.05f;
    private List<float> listDeltaTime = new List<float>();

    // Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // Prefilling one 0.01 s sample per pixel column keeps the list at exactly 256 entries, so
        // RemoveAt(0) always has something to drop and every column has a value.
        for (int i = 0; i < pixelWidth; i++)
        {
            listDeltaTime.Add(0.01f);
        }

        texture2D = new Texture2D(pixelWidth, pixelHeight);
        texture2D.filterMode = FilterMode.Point;
    }

    // Update is called once per frame
    void Update()
    {
        listDeltaTime.RemoveAt(0);
        listDeltaTime.Add(Time.deltaTime);

        // Show on UI
        RefreshTexture2D();
    }

    void OnGUI()
    {
        float deltaTimeAverage = Average(listDeltaTime);
        float deltaTimeMin = Mathf.Min(listDeltaTime.ToArray()); 
        float deltaTimeMax = Mathf.Max(listDeltaTime.ToArray());

        GUI.Label(new Rect(10, 10, 200, 20), "DeltaTime (Average) = " + (deltaTimeAverage * 1000.0f).ToString("0.000") + "ms");
        GUI.Label(new Rect(10, 30, 200, 20), "FrameRate (Average) = " + (1.0f / deltaTimeAverage).ToString("0"));

        GUI.Label(new Rect(10, 50, 200, 20), "Time.deltaTime = " + (Time.deltaTime * 1000.0f).ToString("0.000") + "ms");
        GUI.Label(new Rect(10, 70, 200, 20), "deltaTimeMin = " + (deltaTimeMin* 1000.0f).ToString("0.000") + "ms");
        GUI.Label(new Rect(10, 90, 200, 20), "deltaTimeMax = " + (deltaTimeMax * 1000.0f).ToString("0.000") + "ms");
        // A 10 ms min and a 15 ms max give (1.5 - 1) * 100 = 50.0%.
        GUI.Label(new Rect(10, 110, 200, 20), "% Variation = " + ((deltaTimeMax/deltaTimeMin - 1) * 100.0f).ToString("0.0") + "%");

        // The 256x128 texture is stretched to full screen width and doubled to 256 pixels high.
        GUI.DrawTexture(new Rect(0, 200, Screen.width, texture2D.height * 2), texture2D);

        GUI.Label(new Rect(200, 180, 400, 20), "X-Axis: Sample             Y-Axis: Time.deltaTime");
    }

    private void RefreshTexture2D()
    {
        // Clear the texture
        Color[] listColor = texture2D.GetPixels();

        for (int i = 0; i < listColor.Length; i++)
        {
            listColor[i] = Color.black;
        }

        texture2D.SetPixels(listColor);

        // (Optional) Draw Min and Max markers
        float deltaTimeMin = Mathf.Min(listDeltaTime.ToArray());
        float deltaTimeMax = Mathf.Max(listDeltaTime.ToArray());
        int yMin = GetY(deltaTimeMin);
        int yMax = GetY(deltaTimeMax);

        // The grey min and max rows are drawn before the white line, so samples at those values
        // stay white.
        for (int x = 0; x < pixelWidth; x++)
        {
            texture2D.SetPixel(x, yMin, colorDarkGrey);
            texture2D.SetPixel(x, yMax, colorDarkGrey);
        }

        // Draw the line graph
        for (int x = 0; x < pixelWidth; x++)
        {
            int y = GetY(listDeltaTime[x]);

            texture2D.SetPixel(x, y, Color.white);
        }

        texture2D.Apply(false);
    }

    private static int GetY(float deltaTimeIn)
    {
        // 0.01 s gives 0.2 * 128 = 25.6, rounded to row 26; 0.05 s gives 128, clamped to row 127.
        return Mathf.Clamp(Mathf.RoundToInt((deltaTimeIn / deltaTimeMax) * pixelHeight), 0, pixelHeight-1);
    }
        
    private static float Average(List<float> listFloatIn)
    {
        float total = 0f;

        for (int i = 0; i < listFloatIn.Count; i++)
        {
            total += listFloatIn[i];
        }

        // The window always holds 256 samples, so this never divides by zero.
        total /= listFloatIn.Count;

        return total;
    }
}
