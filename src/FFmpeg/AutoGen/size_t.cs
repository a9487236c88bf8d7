/*
 * Wraps one 32-bit unsigned integer in a struct of its own.
 */
namespace FFmpeg.AutoGen {
	#region Audio/Video
	public struct size_t {
		/// <summary>
		/// Holds 0 to uint.MaxValue.
		/// </summary>
		public uint value;
	}
	#endregion
}
