/*
 * Sequential-layout structs whose fields sit in memory in declared order, for example three floats
 * x, y, z.
 */
using System.Runtime.InteropServices;

namespace GAME
{
	[StructLayout(LayoutKind.Sequential)]
	public struct Vec3
	{
		public float x, y, z;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct ABBox
	{
		public Vec3 origin;
		public Vec3 extents;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct GraphicsMesh_LocalFace
	{
		public short a, b, c;
	}
}
