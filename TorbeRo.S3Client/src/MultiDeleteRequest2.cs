/*
 * Parameters for a multi-object delete: the list of objects to remove and an options object.
 * MultiDeleteCommand releases that options object after its delete call, when it is not null.
 */
using PermissionSet = PendingCounter;
using System.Collections.Generic;
using TorbeRo.S3Client.Data;

public class MultiDeleteRequest2 : OperationParams
{
	private IList<MultiDeleteObject> m_Objects;
	private PermissionSet m_Options;

	public IList<MultiDeleteObject> GetObjects()
	{
		return m_Objects;
	}

	public void SetObjects(IList<MultiDeleteObject> objects)
	{
		m_Objects = objects;
	}

	public PermissionSet GetOptions()
	{
		return m_Options;
	}

	public void SetOptions(PermissionSet options)
	{
		m_Options = options;
	}

	public MultiDeleteRequest2()
	{
	}
}
