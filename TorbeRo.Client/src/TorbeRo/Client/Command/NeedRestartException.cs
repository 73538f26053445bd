/*
 * Parameterless exception type in the command namespace that carries no extra data.
 */
namespace TorbeRo.Client.Command {
    [System.Reflection.Obfuscation]
    public class NeedRestartException : System.Exception {
        public NeedRestartException() {
        }
    }
}
