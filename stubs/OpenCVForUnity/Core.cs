// Stand-in for OpenCV for Unity's core types (OpenCVForUnity: Mat, Size, CvType), written from the
// game's calls. A Mat holds real pixels: rows top-down, each pixel's channels side by side, 8 bits
// each.
namespace OpenCVForUnity
{
	public static class CvType
	{
		/// <summary>8-bit unsigned, 3 or 4 channels: depth CV_8U (0) plus (channels - 1) shifted by 3.</summary>
		public const int CV_8UC3 = 16;
		public const int CV_8UC4 = 24;

		internal static int Channels(int type) { return (type >> 3) + 1; }
	}

	public class Size
	{
		public double width;
		public double height;

		public Size(double width, double height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Mat : System.IDisposable
	{
		readonly int m_rows;
		readonly int m_cols;
		readonly int m_type;
		/// <summary>The pixels, row 0 first (the top), cols * channels bytes a row.</summary>
		internal byte[] data;

		public Mat(int rows, int cols, int type)
		{
			m_rows = rows;
			m_cols = cols;
			m_type = type;
			data = new byte[rows * cols * channels()];
		}

		public int rows() { return m_rows; }
		public int cols() { return m_cols; }
		internal int channels() { return CvType.Channels(m_type); }

		/// <summary>Releases the pixels; the Mat is not to be used after.</summary>
		public void Dispose() { data = null; }
	}
}
