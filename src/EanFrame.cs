/*
 * Rectangle given by position and size, each an unsigned 16-bit value.
 */
using UnityEngine;

public struct EanFrame
{
	public ushort X;
	public ushort Y;
	public ushort Width;
	public ushort Height;
}
