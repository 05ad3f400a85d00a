/*
 * Shows a progress value as a row of sprites, keeping only those from FirstFrame up to but not
 * including currentFrame visible.
 */
using UnityEngine;

public class DashProgressBar : MonoBehaviour {
    private int currentFrame = 0;
    public tk2dBaseSprite[] Frames;
    public int FirstFrame = 0;
	
    public int CurrentFrame {
        get { return currentFrame; }
        set { currentFrame = Mathf.Clamp(value, 0, Frames.Length); UpdateSprites(); }
    }

    public int NormalizedCurrentFrame {
        get { return currentFrame - FirstFrame; }
        set { currentFrame = Mathf.Clamp(value + FirstFrame, 0, Frames.Length); UpdateSprites(); }
    }

    public float Progress {
        // Maps the frames after FirstFrame onto 0..1: with 10 frames and FirstFrame 2, setting 0.5
        // gives CurrentFrame 2 + 0.5 * 8 = 6, so frames 2 to 5 show, and reading back gives 4 / 8
        // = 0.5.
        get { int n = Frames.Length; return (float)(currentFrame - FirstFrame) / (n - FirstFrame); }
        set { int n = Frames.Length; CurrentFrame = (int)(FirstFrame + value * (n - FirstFrame)); }
    }

    public bool ReverseArray;

    // hides the tiles
    public void UpdateSprites()
    {
        for (int i = 0; i < Frames.Length; i++)
        {
            Color color = Frames[i].color;

            if (i <= FirstFrame - 1)
            {
                color.a = 0;
            }
            else if (i >= currentFrame)
            {
                color.a = 0;
            }
            else
            {
                color.a = 100;
            }

            Frames[i].color = color;
        }
    }

    /// <summary>
    /// ReverseArray is a one-shot inspector switch that reverses Frames and clears itself;
    /// FirstFrame is then kept within 0..Frames.Length.
    /// </summary>
    void OnValidate() {
        if (ReverseArray) {
            ReverseArray = false;
            System.Array.Reverse(Frames);
        }
        int n = 0;
        if (Frames != null) {
            n = Frames.Length;
        }
        FirstFrame = Mathf.Clamp(FirstFrame, 0, n);
    }
}
