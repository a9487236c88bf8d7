/*
 * Declares seven named cast kinds, valued zero through six.
 */
using UnityEngine;

namespace BaseRPG
{
	public enum CastType
	{
		Free,
		TopChannel,
		FrontChannel,
		Wave,
		Self,
		Front,
		Charge
	}
}
