/*
 * Three extraction method choices, with 0 as the enum's default.
 */
namespace READERDEMO
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("1A5BB08D-AC1F-41FE-A789-9DD9CD78C2F0")]
	public enum eRidgeCountExtractionMethod
	{
		rcemNonSpecific = 0,
		rcemFourNeighbor = 1,
		rcemEightNeighbor = 2
	} ;
}
