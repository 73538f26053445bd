/*
 * Declares a generic delegate that takes no arguments and returns nothing.
 */
namespace TorbeRo.Client.Command.Strategy {
	[System.Reflection.Obfuscation]
	public delegate void StrategyMethod<T>();
}
