// Stand-in for the community "TextureScale" script: resizes a Texture2D in place.
using UnityEngine;

/// <summary>
/// Bilinear maps the corner pixels of the new size onto the source corners; for example, width 4
/// resized to 7 steps 0.5 source pixels per column.
/// </summary>
public class TextureScale
{
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight) => Scale(tex, newWidth, newHeight, true);

    static void Scale(Texture2D tex, int newWidth, int newHeight, bool bilinear)
    {
        var src = tex.GetPixels();
        int w = tex.width, h = tex.height;
        var dst = new Color[newWidth * newHeight];
        float rx = newWidth > 1 ? (w - 1f) / (newWidth - 1f) : 0f, ry = newHeight > 1 ? (h - 1f) / (newHeight - 1f) : 0f;
        for (int y = 0; y < newHeight; y++)
            for (int x = 0; x < newWidth; x++)
            {
                float fx = x * rx, fy = y * ry;
                int x0 = (int)fx, y0 = (int)fy;
                if (!bilinear) { dst[y * newWidth + x] = src[(int)(y * (float)h / newHeight) * w + (int)(x * (float)w / newWidth)]; continue; }
                int x1 = Mathf.Min(x0 + 1, w - 1), y1 = Mathf.Min(y0 + 1, h - 1);
                var top = Color.Lerp(src[y0 * w + x0], src[y0 * w + x1], fx - x0);
                var bottom = Color.Lerp(src[y1 * w + x0], src[y1 * w + x1], fx - x0);
                dst[y * newWidth + x] = Color.Lerp(top, bottom, fy - y0);
            }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels(dst);
        tex.Apply();
    }
}
