/*
 * Resizes textures on the GPU: _gpu_scale draws the source stretched into a new RenderTexture and
 * makes it the render target, then scaled or scale read those pixels back into a Texture2D. scaled
 * returns a new texture and scale resizes the input in place. Afterwards each clears the active
 * target and destroys the RenderTexture.
 */
using UnityEngine;

public class TextureScaler {

    public static Texture2D scaled(Texture2D src, int width, int height, FilterMode mode = FilterMode.Trilinear)
    {
        Rect texR = new Rect(0, 0, width, height);
        RenderTexture rtt = _gpu_scale(src, width, height, mode);

        Texture2D result = new Texture2D(width, height, TextureFormat.ARGB32, true);
        result.Resize(width, height);
        result.ReadPixels(texR, 0, 0, true);
        result.Apply(true);
        RenderTexture.active = null;
        Object.Destroy(rtt);
        return result;
    }

    public static void scale(Texture2D tex, int width, int height, FilterMode mode = FilterMode.Trilinear)
    {
        Rect texR = new Rect(0, 0, width, height);
        RenderTexture rtt = _gpu_scale(tex, width, height, mode);

        tex.Resize(width, height);
        tex.ReadPixels(texR, 0, 0, true);
        tex.Apply(true);
        RenderTexture.active = null;
        Object.Destroy(rtt);
    }

    static RenderTexture _gpu_scale(Texture2D src, int width, int height, FilterMode fmode)
    {
        src.filterMode = fmode;
        src.Apply(true);
        RenderTexture rtt = new RenderTexture(width, height, 32);
        Graphics.SetRenderTarget(rtt);
        // Maps 0..1 onto the whole target, with y running downward, so the unit rect below fills
        // it at any width and height.
        GL.LoadPixelMatrix(0, 1, 1, 0);
        GL.Clear(true, true, new Color(0, 0, 0, 0));
        Graphics.DrawTexture(new Rect(0, 0, 1, 1), src);
        return rtt;
    }
}
