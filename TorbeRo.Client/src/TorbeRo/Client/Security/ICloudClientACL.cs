/*
 * An ACL as a list of CloudClientACE entries. AddPrincipal takes either a name or an ACLPrincipal
 * with five permission flags and returns the entry. Exists, Find and RemovePrincipal look entries
 * up by name, and Save is a separate call.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using TorbeRo.Client.IO;
using TorbeRo.Base.Data;

namespace TorbeRo.Client.Security {
	[System.Reflection.Obfuscation]
	public interface ICloudClientACL : IList<CloudClientACE> {
		CloudClientACE AddPrincipal(string name, bool fullControl, bool write, bool read, bool writeACP, bool readACP);
		CloudClientACE AddPrincipal(ACLPrincipal p, bool fullControl, bool write, bool read, bool writeACP, bool readACP);

		bool Exists(string name);

		void RemovePrincipal(string name);
		void Save();

		CloudClientACE Find(string name);
	}
}
