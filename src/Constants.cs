/*
 * Defines two compile-time integer constants, 256 and 8, usable anywhere in the assembly.
 */
namespace mupgui
{
	static class Constants
	{
		public const int ConnBufSize = 256;
		public const int FwRevSize = 8;
	}
}
