// Stands in for ExifLib: reads the JPEG EXIF orientation through MetadataExtractor.
using System.IO;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace ExifLib
{
	public enum ExifOrientation { TopLeft = 1, BottomRight = 3, TopRight = 6, BottomLeft = 8, Undefined = 9 }

	public class JpegInfo
	{
		public ExifOrientation Orientation = ExifOrientation.Undefined;
	}

	public static class ExifReader
	{
		public static JpegInfo ReadJpeg(byte[] data)
		{
			var info = new JpegInfo();
			try
			{
				foreach (var dir in ImageMetadataReader.ReadMetadata(new MemoryStream(data)))
					if (dir is ExifIfd0Directory && dir.TryGetInt32(ExifDirectoryBase.TagOrientation, out int o))
						info.Orientation = (ExifOrientation)o;
			}
			catch (ImageProcessingException) {}
			catch (IOException) {}
			return info;
		}
	}
}
