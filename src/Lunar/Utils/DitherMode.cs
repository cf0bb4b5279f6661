/*
 * Lists the dithering choices: no dithering, three Bayer matrix sizes and two cluster sizes.
 */
namespace Lunar.Utils
{
    public enum DitherMode { None, Bayer2x2, Bayer4x4, Bayer8x8, Cluster4x4, Cluster8x8 }
}
