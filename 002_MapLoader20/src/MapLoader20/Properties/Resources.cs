/*
 * Names the program's list images (Properties/Resources.resx) for ComponentResourceManager look-ups.
 */
namespace MapLoader20.Properties
{
	internal class Resources
	{
	}
}
