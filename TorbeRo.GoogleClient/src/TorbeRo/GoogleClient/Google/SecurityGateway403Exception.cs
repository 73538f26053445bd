/*
 * A 403 exception type whose Message always reads a fixed resource string.
 */
using TorbeRo.Base.Exceptions;

namespace TorbeRo.GoogleClient.Google
{
	[System.Reflection.Obfuscation(ApplyToMembers = false)]
	public class SecurityGateway403Exception : Status403Exception
	{
		public SecurityGateway403Exception()
		{ }

		public SecurityGateway403Exception(string message)
			: base(message)
		{ }

		public override string Message
		{
			get
			{
				// Any message passed to the constructor is ignored here.
				return Properties.Resources.strSG403Exception;
			}
		}
	}
}
