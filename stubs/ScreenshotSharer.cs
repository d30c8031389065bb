// Stand-in for screen capture and clip recording: a blank screen-sized texture and an empty clip.
using UnityEngine;
using EasyMobile;

public class ScreenshotSharer : MonoBehaviour
{
    /// <summary>
    /// The one in the loaded scene.
    /// </summary>
    public static ScreenshotSharer Instance { get; private set; }

    public bool disableSharing = false;

    public Texture2D CapturedScreenshot
    {
        get { return new Texture2D(Screen.width, Screen.height); }
    }

    public AnimatedClip RecordedClip
    {
        get { return new AnimatedClip(); }
    }

    void Awake()
    {
        Instance = this;
    }
}
