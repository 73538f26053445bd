/*
 * Reads a string-array value (GetText50) under two LocalMachine registry keys and wraps each name
 * as a LocalSqlInstance, taking the first key's names first. A missing key or value adds nothing,
 * so an empty list is a normal result. A name listed under both keys is added twice.
 */
using System.Collections.Generic;
using App.Text;
using Microsoft.Win32;

public class InstanceRegistry
{
	/// <summary>
	/// Returns list of SQL instances that located on machine
	/// </summary>
	/// <returns>List of SqlInstance</returns>
	public static IList<SqlInstance> GetLocalInstances()
	{
		IList<SqlInstance> instances = new List<SqlInstance>();
		var MSSQLRegKey =
			Registry.LocalMachine.OpenSubKey(Messages.GetText49());

		if (MSSQLRegKey != null)
		{
			var instanceNames = (string[])MSSQLRegKey.GetValue(Messages.GetText50());
			if ((instanceNames != null) && (instanceNames.Length > 0))
			{
				foreach (var instName in instanceNames)
					instances.Add(new LocalSqlInstance(instName));
			}
		}

		MSSQLRegKey =
			Registry.LocalMachine.OpenSubKey(Messages.GetText51());

		if (MSSQLRegKey != null)
		{
			var instanceNames = (string[])MSSQLRegKey.GetValue(Messages.GetText50());
			if (instanceNames == null)
			{
				return instances;
			}
			if (instanceNames.Length > 0)
			{
				foreach (var instName in instanceNames)
					instances.Add(new LocalSqlInstance(instName));
			}
			return instances;
		}
		return instances;
	}
}
