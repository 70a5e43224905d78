// Stands in for the TextureScale helper script (resizes a Texture2D in place). The engine stand-in keeps a
// texture's pixels, so the resize is done for real: each new pixel is sampled bilinearly from the old ones.
using UnityEngine;

public static class TextureScale
{
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        int oldWidth = tex.width, oldHeight = tex.height;
        Color[] old = tex.GetPixels();
        Color[] scaled = new Color[newWidth * newHeight];
        float ratioX = newWidth > 1 ? (oldWidth - 1) / (float)(newWidth - 1) : 0;
        float ratioY = newHeight > 1 ? (oldHeight - 1) / (float)(newHeight - 1) : 0;
        for (int y = 0; y < newHeight; y++)
        {
            float fy = y * ratioY;
            int y0 = (int)fy, y1 = Mathf.Min(y0 + 1, oldHeight - 1);
            for (int x = 0; x < newWidth; x++)
            {
                float fx = x * ratioX;
                int x0 = (int)fx, x1 = Mathf.Min(x0 + 1, oldWidth - 1);
                Color top = Color.Lerp(old[y0 * oldWidth + x0], old[y0 * oldWidth + x1], fx - x0);
                Color bottom = Color.Lerp(old[y1 * oldWidth + x0], old[y1 * oldWidth + x1], fx - x0);
                scaled[y * newWidth + x] = Color.Lerp(top, bottom, fy - y0);
            }
        }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels(scaled);
        tex.Apply();
    }
}
