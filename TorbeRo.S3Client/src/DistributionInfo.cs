/*
 * Builds distribution configuration objects from given values, from a summary and distribution
 * pair, or from XML, and renders them as text. FromXml hands each node to the inherited ReadXml
 * until it meets a matching end element.
 */
using System.Text;

using System.Xml;

using TorbeRo.Base.Exceptions;

using TorbeRo.S3Client.Properties;

using System.Collections.Generic;

using App.Strings;



/// <summary>

/// Cloudfront distribution configuration

/// </summary>

public class DistributionInfo : StorageObject

{

	protected DistributionInfo()

	{

	}

	

	public DistributionInfo(ElementBase callerReference, IEnumerable<string> cnames, string comment)

		: base(callerReference, cnames, comment)

	{

	}



	public DistributionInfo(DistributionSummary summary, Distribution distribution)

		: base(summary, distribution)

	{

	}



	public static DistributionInfo FromXml(XmlReader reader)

	{

		var retVal = new DistributionInfo();

		while (reader.Read())

		{

			retVal.ReadXml(reader);

			// The end check runs after ReadXml, so the closing node is also passed to ReadXml.
			if (reader.NodeType == XmlNodeType.EndElement

				&& reader.Name == Messages.StringTable.ResourceString414())

				return retVal;

		}

		// Reached only if the reader runs out before that end element.
		throw ClientLibException.Create(Resources.strFailedParseDistributionConfig);

	}



	public override string ToString()

	{

		var sb = new StringBuilder();

		// The display text is framed by a formatted header and a closing resource string.
		sb.AppendFormat(Messages.StringTable.ResourceString418(), Messages.StringTable.ResourceString385());

		sb.Append(ToDisplayString());

		sb.Append(Messages.StringTable.ResourceString419());

		return sb.ToString();

	}

}
