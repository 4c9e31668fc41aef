/*
 * Scales legacy GUITexture and GUIText layouts made for a 1280x800 screen to the current screen
 * size. Each method first refreshes the static vrIsOn from InGameGUI.vr. When that is set, it
 * halves the horizontal position, and the width for rects. The rect methods write their result
 * back only when resize is true.
 */
using System;
using UnityEngine;

[Serializable]
public class Resize
{
    [NonSerialized]
    public static bool vrIsOn;
    
    public Resize()
    {
    }
    
    [NonSerialized]
    public static Vector2 editorResolutoin = new Vector2(1280, 800);

    #region Rect Changers
    public static Rect WidthRelative(Transform item, bool resize)
    {
        vrIsOn = InGameGUI.vr;
        GUITexture guiTexture = item.GetComponent<GUITexture>();

        // Every value here scales by screen width alone, which keeps the item's proportions.
        // Example: at 1920 wide, an x of 100 becomes 1920 / (1280 / 100) = 150; an x of 0 gives
        // 1280 / 0 = infinity, so it stays 0.
        float X = Screen.width / (editorResolutoin.x / guiTexture.pixelInset.x);
        float Y = Screen.width / (editorResolutoin.x / guiTexture.pixelInset.y);
        float W = Screen.width / (editorResolutoin.x / guiTexture.pixelInset.width);
        float H = Screen.width / (editorResolutoin.x / guiTexture.pixelInset.height);

        if (vrIsOn)
        {
            X = X * 0.5f;
            W = W * 0.5f;
        }

        Rect rect = new Rect(X, Y, W, H);
        // With resize false, the rect is only returned and the texture keeps its old inset.
        if (resize){ guiTexture.pixelInset = rect; }
        return rect;
    }
    public static Rect ScreenRelative(Transform item, bool resize)
    {
        vrIsOn = InGameGUI.vr;
        GUITexture guiTexture = item.GetComponent<GUITexture>();

        float X = Screen.width / (editorResolutoin.x / guiTexture.pixelInset.x);
        // Vertical values scale by height instead. Example: at 1080 high, a y of 80 becomes 1080 /
        // (800 / 80) = 108.
        float Y = Screen.height / (editorResolutoin.y / guiTexture.pixelInset.y);
        float W = Screen.width / (editorResolutoin.x / guiTexture.pixelInset.width);
        float H = Screen.height / (editorResolutoin.y / guiTexture.pixelInset.height);

        if (vrIsOn)
        {
            X = X * 0.5f;
            W = W * 0.5f;
        }

        Rect rect = new Rect(X, Y, W, H);
        if (resize) { guiTexture.pixelInset = rect; }
        return rect;
    }
    public static void CenteredPosition(Transform item, Vector2 position)
    {
        vrIsOn = InGameGUI.vr;
        GUITexture guiTexture = item.GetComponent<GUITexture>();

        // Places the rect's centre at position, keeping its size; in VR the centred X is then
        // halved.
        float X = position.x - guiTexture.pixelInset.width / 2;
        float Y = position.y - guiTexture.pixelInset.height / 2;

        if (vrIsOn)
        {
            X = X * 0.5f;
        }

        guiTexture.pixelInset = new Rect(X, Y, guiTexture.pixelInset.width, guiTexture.pixelInset.height);
    }
    #endregion
    #region Text Changers
    public static void Text(Transform item)
    {
        vrIsOn = InGameGUI.vr;
        GUIText guiText = item.GetComponent<GUIText>();

        float X = Screen.width / (editorResolutoin.x / guiText.pixelOffset.x);
        float Y = Screen.height / (editorResolutoin.y / guiText.pixelOffset.y);

        if (vrIsOn)
        {
            X = X * 0.5f;
        }

        Vector2 newPixelOffset = new Vector2(X, Y);

        // The font scales by width and is then truncated: size 20 becomes 1920 / 64 = 30 at 1920
        // wide, but 15.625 becomes 15 at 1000 wide.
        float newFontSize = Screen.width / (editorResolutoin.x / guiText.fontSize);

        guiText.pixelOffset = newPixelOffset;
        guiText.fontSize = (int)newFontSize;
    }
    #endregion
}
