/*
 * Status values for queue items; NA is 0, so an unset status reads as NA.
 */
namespace TorbeRo.Client.Command.CommandQueue {
	[System.Reflection.Obfuscation]
	public enum QueueItemStatus { NA, Awaiting, Running, Success, Fail, Paused, Cancelled, RunningIdly, Confirm };
}
