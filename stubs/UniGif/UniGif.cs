// Stand-in for UniGif (UniGif.GetTextureList): reads a GIF's header and gives one blank frame of its size; no pixels are decoded.
using System.Collections.Generic;
using UnityEngine;

public static class UniGif
{
    public class GifTexture
    {
        public Texture2D texture2d;

        public GifTexture(Texture2D texture2d)
        {
            this.texture2d = texture2d;
        }
    }

    // Null when the bytes are not a GIF, as the plug-in does.
    public static List<GifTexture> GetTextureList(byte[] bytes, out int loopCount, out int width, out int height,
        FilterMode filterMode = FilterMode.Bilinear, TextureWrapMode wrapMode = TextureWrapMode.Clamp, bool debugLog = false)
    {
        loopCount = 0;
        width = 0;
        height = 0;
        if (bytes == null || bytes.Length < 10 || bytes[0] != 'G' || bytes[1] != 'I' || bytes[2] != 'F')
        {
            return null;
        }
        width = bytes[6] | (bytes[7] << 8);
        height = bytes[8] | (bytes[9] << 8);
        var texture = new Texture2D(width, height);
        texture.filterMode = filterMode;
        texture.wrapMode = wrapMode;
        return new List<GifTexture> { new GifTexture(texture) };
    }
}
