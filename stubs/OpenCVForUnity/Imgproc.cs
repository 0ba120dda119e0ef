// Stand-in for OpenCV for Unity's Imgproc (OpenCVForUnity.Imgproc), written from the game's calls:
// the colour conversion from RGBA to BGR.
using System;

namespace OpenCVForUnity
{
	public static class Imgproc
	{
		public const int COLOR_RGBA2BGR = 3;

		/// <summary>Converts src's pixels into dst. Only RGBA to BGR, into a 3-channel Mat of src's size.</summary>
		public static void cvtColor(Mat src, Mat dst, int code)
		{
			if (code != COLOR_RGBA2BGR)
				throw new NotSupportedException("colour conversion " + code);
			if (src.channels() != 4 || dst.channels() != 3 || dst.rows() != src.rows() || dst.cols() != src.cols())
				throw new ArgumentException("RGBA2BGR takes a 4-channel Mat into a 3-channel one of its size");
			for (int s = 0, d = 0; d < dst.data.Length; s += 4, d += 3)
			{
				dst.data[d] = src.data[s + 2];
				dst.data[d + 1] = src.data[s + 1];
				dst.data[d + 2] = src.data[s];
			}
		}
	}
}
