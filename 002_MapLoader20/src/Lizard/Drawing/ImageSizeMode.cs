/*
 * Lists the ways an image can fill its area: centered, stretched or tiled.
 */
namespace Lizard.Drawing {
	public enum ImageSizeMode { Centered, Stretched, Tiled }
}
