/*
 * Supplies distinct object instances used as messenger tokens. Each token is a separate object
 * compared by reference, so a handler registered with one token receives only sends made with that
 * same token.
 */
namespace MediaManager
{
	public static class MessengerTokens
	{
		internal static object Notify { get; } = new object();
		public static object DataUpdate { get; } = new object();
		public static object DataAdd { get; } = new object();
		public static object DataRemove { get; } = new object();
		public static object DeviceConfig { get; } = new object();
		public static object DeviceFoldersChanged { get; } = new object();
		public static object EditProperties { get; } = new object();
		public static object AddFiles { get; } = new object();
		public static object DeleteFiles { get; } = new object();
		public static object GeneratePlaylist { get; } = new object();
		public static object IsPlaying { get; } = new object();
	}
}
