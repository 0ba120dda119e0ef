// Stand-in for OpenCV for Unity's VideoWriter (OpenCVForUnity.VideoWriter), written from the game's
// calls. It writes a real Motion-JPEG AVI: each frame is JPEG-encoded with StbImageWriteSharp and
// appended as a '00dc' chunk; release() writes the index and fills in the frame counts and sizes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using StbImageWriteSharp;

namespace OpenCVForUnity
{
	public class VideoWriter
	{
		const int JpegQuality = 95;
		const uint AVIF_HASINDEX = 0x10;
		const uint AVIIF_KEYFRAME = 0x10;

		FileStream m_file;
		BinaryWriter m_out;
		readonly int m_width;
		readonly int m_height;
		readonly double m_fps;
		readonly List<uint> m_offsets = new List<uint>();
		readonly List<uint> m_lengths = new List<uint>();
		uint m_maxChunk;
		long m_riffSizeAt, m_totalFramesAt, m_avihBufferAt, m_maxBytesAt, m_lengthAt, m_strhBufferAt, m_moviSizeAt, m_moviStart;

		public static int fourcc(char c1, char c2, char c3, char c4)
		{
			return (c1 & 255) | (c2 & 255) << 8 | (c3 & 255) << 16 | (c4 & 255) << 24;
		}

		/// <summary>
		/// Creates the file and writes the headers. Like OpenCV, a writer that cannot open (a codec
		/// other than MJPG, a bad size or rate, a path that cannot be created) throws nothing: it
		/// stays closed and writes nothing.
		/// </summary>
		public VideoWriter(string filename, int fourcc, double fps, Size frameSize)
		{
			m_width = (int)frameSize.width;
			m_height = (int)frameSize.height;
			m_fps = fps;
			if (fourcc != VideoWriter.fourcc('M', 'J', 'P', 'G') || m_width <= 0 || m_height <= 0 || !(fps > 0))
				return;
			try
			{
				m_file = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
			{
				return;
			}
			m_out = new BinaryWriter(m_file);
			WriteHeaders();
		}

		/// <summary>Appends one frame. As in OpenCV, a frame whose size differs from the writer's is not written.</summary>
		public void write(Mat image)
		{
			if (m_out == null || image == null || image.cols() != m_width || image.rows() != m_height)
				return;
			// As OpenCV's MJPEG writer reads them: one channel is grey, three BGR, four BGRA (alpha
			// dropped). The JPEG encoder takes RGB, so blue and red change places on the way.
			byte[] pixels = image.data;
			int ch = image.channels();
			if (ch >= 3)
			{
				pixels = new byte[m_width * m_height * 3];
				for (int d = 0, s = 0; d < pixels.Length; d += 3, s += ch)
				{
					pixels[d] = image.data[s + 2];
					pixels[d + 1] = image.data[s + 1];
					pixels[d + 2] = image.data[s];
				}
				ch = 3;
			}
			byte[] jpeg;
			using (var ms = new MemoryStream())
			{
				new ImageWriter().WriteJpg(pixels, m_width, m_height, (ColorComponents)ch, ms, JpegQuality);
				jpeg = ms.ToArray();
			}
			m_offsets.Add((uint)(m_file.Position - m_moviStart));
			m_lengths.Add((uint)jpeg.Length);
			m_maxChunk = Math.Max(m_maxChunk, (uint)jpeg.Length);
			FourCC("00dc");
			m_out.Write((uint)jpeg.Length);
			m_out.Write(jpeg);
			if ((jpeg.Length & 1) != 0)
				m_out.Write((byte)0);
		}

		/// <summary>Writes the index, fills in the counts and sizes the headers left open, and closes the file.</summary>
		public void release()
		{
			if (m_out == null)
				return;
			long moviEnd = m_file.Position;
			FourCC("idx1");
			m_out.Write((uint)(m_offsets.Count * 16));
			for (int i = 0; i < m_offsets.Count; i++)
			{
				FourCC("00dc");
				m_out.Write(AVIIF_KEYFRAME);
				m_out.Write(m_offsets[i]);
				m_out.Write(m_lengths[i]);
			}
			long end = m_file.Position;

			uint frames = (uint)m_offsets.Count;
			Patch(m_riffSizeAt, (uint)(end - 8));
			Patch(m_moviSizeAt, (uint)(moviEnd - (m_moviSizeAt + 4)));
			Patch(m_totalFramesAt, frames);
			Patch(m_lengthAt, frames);
			Patch(m_avihBufferAt, m_maxChunk + 8);
			Patch(m_strhBufferAt, m_maxChunk + 8);
			Patch(m_maxBytesAt, (uint)Math.Min(uint.MaxValue, Math.Ceiling((m_maxChunk + 8) * m_fps)));
			m_out.Dispose();
			m_out = null;
			m_file = null;
		}

		void WriteHeaders()
		{
			// dwRate / dwScale is the frame rate, kept to a thousandth of a frame per second.
			uint scale = 1000;
			uint rate = (uint)Math.Max(1, Math.Round(m_fps * scale));

			FourCC("RIFF"); m_riffSizeAt = m_file.Position; m_out.Write(0u); FourCC("AVI ");

			FourCC("LIST"); m_out.Write(4u + (8 + 56) + (12 + (8 + 56) + (8 + 40))); FourCC("hdrl");
			FourCC("avih"); m_out.Write(56u);
			m_out.Write((uint)Math.Round(1000000.0 / m_fps));     // dwMicroSecPerFrame
			m_maxBytesAt = m_file.Position; m_out.Write(0u);        // dwMaxBytesPerSec
			m_out.Write(0u);                                        // dwPaddingGranularity
			m_out.Write(AVIF_HASINDEX);                             // dwFlags
			m_totalFramesAt = m_file.Position; m_out.Write(0u);     // dwTotalFrames
			m_out.Write(0u);                                        // dwInitialFrames
			m_out.Write(1u);                                        // dwStreams
			m_avihBufferAt = m_file.Position; m_out.Write(0u);      // dwSuggestedBufferSize
			m_out.Write((uint)m_width);                             // dwWidth
			m_out.Write((uint)m_height);                            // dwHeight
			for (int i = 0; i < 4; i++) m_out.Write(0u);            // dwReserved

			FourCC("LIST"); m_out.Write(4u + (8 + 56) + (8 + 40)); FourCC("strl");
			FourCC("strh"); m_out.Write(56u);
			FourCC("vids");                                         // fccType
			FourCC("MJPG");                                         // fccHandler
			m_out.Write(0u);                                        // dwFlags
			m_out.Write((ushort)0); m_out.Write((ushort)0);         // wPriority, wLanguage
			m_out.Write(0u);                                        // dwInitialFrames
			m_out.Write(scale);                                     // dwScale
			m_out.Write(rate);                                      // dwRate
			m_out.Write(0u);                                        // dwStart
			m_lengthAt = m_file.Position; m_out.Write(0u);          // dwLength (frames)
			m_strhBufferAt = m_file.Position; m_out.Write(0u);      // dwSuggestedBufferSize
			m_out.Write(uint.MaxValue);                             // dwQuality (default)
			m_out.Write(0u);                                        // dwSampleSize
			m_out.Write((short)0); m_out.Write((short)0);           // rcFrame left, top
			m_out.Write((short)m_width); m_out.Write((short)m_height); // rcFrame right, bottom

			FourCC("strf"); m_out.Write(40u);                       // BITMAPINFOHEADER
			m_out.Write(40u);                                       // biSize
			m_out.Write(m_width);                                   // biWidth
			m_out.Write(m_height);                                  // biHeight
			m_out.Write((ushort)1);                                 // biPlanes
			m_out.Write((ushort)24);                                // biBitCount
			FourCC("MJPG");                                         // biCompression
			m_out.Write((uint)(m_width * m_height * 3));            // biSizeImage
			m_out.Write(0); m_out.Write(0);                         // biX/YPelsPerMeter
			m_out.Write(0u); m_out.Write(0u);                       // biClrUsed, biClrImportant

			FourCC("LIST"); m_moviSizeAt = m_file.Position; m_out.Write(0u);
			// idx1 offsets count from the 'movi' word.
			m_moviStart = m_file.Position;
			FourCC("movi");
		}

		void FourCC(string code)
		{
			m_out.Write(Encoding.ASCII.GetBytes(code));
		}

		void Patch(long at, uint value)
		{
			long back = m_file.Position;
			m_file.Position = at;
			m_out.Write(value);
			m_file.Position = back;
		}
	}
}
