/*
 * Contract for shrinking and compressing an image stream, by default to 300 by 300 at quality
 * 0.75.
 */
namespace HomeOfFootball.Services;

public interface IImageCompressor
{
    Stream CompressAndResizeImage(Stream imageStream, int width = 300, int height = 300, float compressionQuality = 0.75f);
}
