/*
 * Pairs two file states with a comparison action, an optional post action and a path key built
 * from a string.
 */
using System;
using TorbeRo.Client.Compare;
using TorbeRo.Client.Command;

public class ComparisonSession : ObjectBase
{
	private FileState sourceData;
	private FileState targetData;
	private CompareAction sourceAction;
	private CompareAction targetAction;


	public ComparisonSession(FileState aSource, FileState aTarget, CompareAction action, string pKey)
	{
		Left = aSource;
		VerifyItem(aSource);
		Right = aTarget;
		VerifyItem(aTarget);
		Comparison = action;
		this.pKey = new PathKey(pKey);
	}

	/// <summary>
	/// Skips null items. Only items whose target is a LocalFile get their modified time loaded.
	/// </summary>
	private static void VerifyItem(FileState item)
	{
		if (item != null && item.Target() is LocalFile) {
			item.LoadModifiedTime();
		}
	}

	public FileState Left {
		get { return sourceData; }
		set { sourceData = value; }
	}

	public FileState Right {
		get { return targetData; }
		set { targetData = value; }
	}


	public CompareAction Comparison {
		get { return sourceAction; }
		set { sourceAction = value; }
	}

	/// <summary>
	/// The constructor never sets this, so it keeps its default until assigned.
	/// </summary>
	public CompareAction PostAction {
		get { return targetAction; }
		set { targetAction = value; }
	}


	public PathKey Listing {
		get { return pKey; }
	}

	private readonly PathKey pKey;
} //end of ComparisonSession
