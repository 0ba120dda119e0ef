// Stand-in for OpenCV for Unity's Utils (OpenCVForUnity.Utils), written from the game's calls:
// copies a texture's pixels into a Mat.
using System;
using UnityEngine;

namespace OpenCVForUnity
{
	public static class Utils
	{
		/// <summary>
		/// Copies the texture into the Mat, which must have the texture's size. The texture keeps its
		/// rows bottom-up, the Mat top-down, so the rows are flipped on the way; each pixel's first
		/// channels (R, G, B, A) fill the Mat's channels.
		/// </summary>
		public static void texture2DToMat(Texture2D texture2D, Mat mat)
		{
			if (texture2D == null || mat == null)
				throw new ArgumentNullException(texture2D == null ? "texture2D" : "mat");
			if (mat.cols() != texture2D.width || mat.rows() != texture2D.height)
				throw new ArgumentException("The output Mat object has to be of the same size");
			Color32[] pixels = texture2D.GetPixels32();
			int w = mat.cols(), h = mat.rows(), ch = mat.channels();
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					Color32 c = pixels[(h - 1 - y) * w + x];
					int d = (y * w + x) * ch;
					mat.data[d] = c.r;
					if (ch > 1) mat.data[d + 1] = c.g;
					if (ch > 2) mat.data[d + 2] = c.b;
					if (ch > 3) mat.data[d + 3] = c.a;
				}
		}
	}
}
