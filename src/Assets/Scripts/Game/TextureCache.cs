/*
 * Loads flag and country-text textures and keeps a raw pixel copy under persistentDataPath, so
 * later loads skip GIF decoding. A cache hit rebuilds a Texture2D straight from the stored bytes
 * at the requested size and format. A miss decodes the first GIF frame from a Resources text
 * asset, and WriteToCache resamples it to that size and format and writes the raw data.
 * CacheTexture runs only the miss path, to fill the cache without returning a texture.
 */
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Fencing
{
	public class TextureCache
	{
	    private static bool IsLowMemory
	    {
	        // SystemInfo.systemMemorySize is reported in megabytes.
	        get { return SystemInfo.systemMemorySize < 700; }
	    }

		public static Texture2D LoadTextureFromCache(string folder, string flagId, int width, int height, TextureFormat textureFormat = TextureFormat.RGB565)
		{
			if (string.IsNullOrEmpty(flagId))
				return null;

		    if (folder == "Flags")
		        if (IsLowMemory)
		        {
		            // For example, 1024x512 becomes 512x256.
		            width /= 2;
		            height /= 2;
		        }

            var cachePath = GetCachePath(folder, flagId);
			if (File.Exists(cachePath))
			{
				byte[] textureData = File.ReadAllBytes(cachePath);
				// The raw bytes carry no header, so the width, height, format and mipmap flag here
				// must match those used when the file was written.
				var result = new Texture2D(width, height, textureFormat, true);
				result.name = folder + "_" + flagId + "_cached";
				result.wrapMode = TextureWrapMode.Clamp;
				result.anisoLevel = 3;
				result.filterMode = FilterMode.Trilinear;
				result.LoadRawTextureData(textureData);
				result.Apply(false);
				return result;
			}
			// On a miss the caller gets the decoded GIF at its own size, not the resampled copy
			// written to disk.
			var texture = LoadTexture(flagId, folder);
			WriteToCache(cachePath, texture, folder, flagId, width, height, textureFormat);
			return texture;
		}

		// Stores the texture in the format and size the cache is read back in; a missing asset is not stored.
		private static void WriteToCache(string cachePath, Texture2D texture, string folder, string flagId, int width, int height, TextureFormat textureFormat)
		{
			if (texture.name == folder + "_" + flagId + "_not_found")
				return;
			var converted = ToCacheFormat(texture, width, height, textureFormat);
			File.WriteAllBytes(cachePath, converted.GetRawTextureData());
			Object.Destroy(converted);
			SetNoBackupFlag(cachePath);
		}

		private static Texture2D ToCacheFormat(Texture2D source, int width, int height, TextureFormat textureFormat)
		{
			// Samples bilinearly at pixel centres. For width 512, x=0 reads u=0.5/512.
			var pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					pixels[y * width + x] = source.GetPixelBilinear((x + 0.5f) / width, (y + 0.5f) / height);
			var result = new Texture2D(width, height, textureFormat, true);
			result.SetPixels(pixels);
			// Building mipmaps puts them in the raw data, matching the mipmapped texture that is
			// created when the cache is read.
			result.Apply(true);
			return result;
		}

		public static void CacheTexture(string folder, string flagId, int width, int height, TextureFormat textureFormat)
		{
			if (string.IsNullOrEmpty(flagId))
				return;
			var cachePath = GetCachePath(folder, flagId);
			if (File.Exists(cachePath))
				return;
			var texture = LoadTexture(flagId, folder);
			WriteToCache(cachePath, texture, folder, flagId, width, height, textureFormat);
		}

		private static string GetCachePath(string folder, string flagId)
		{
			// For example, folder "Flags" and id "abc" give persistentDataPath + "/Flags.abc.raw".
			var path = Application.persistentDataPath + "/" + folder + "." + flagId + ".raw";
			return path;
		}

		private static Texture2D LoadTexture(string flagId, string folder)
		{
			string spritName = null;
			if (folder == "Flags" && IsLowMemory)
				spritName = folder + "/lowres/" + flagId + ".gif";
			else
				spritName = folder + "/" + flagId + ".gif";
			var textAsset = Resources.Load<TextAsset>(spritName);
			if (textAsset == null)
				return new Texture2D(1024, 512) { name = folder + "_" + flagId + "_not_found" };
            var bytes = textAsset.bytes;

			int rr, cc, delay;
			var list = UniGif.GetTextureList(bytes, out rr, out cc, out delay, FilterMode.Bilinear, TextureWrapMode.Clamp, false);
			// Only the first GIF frame is kept.
			var texture = list[0].texture2d;
			texture.name = folder + "_" + flagId + "_unigif";
			texture.wrapMode = TextureWrapMode.Clamp;
			texture.anisoLevel = 3;
			texture.filterMode = FilterMode.Trilinear;
			return texture;
		}
		
		private static void SetNoBackupFlag(string path)
		{
		}
	}
}
