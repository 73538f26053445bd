// The tags that the signalling commands (built with a tag and a ManualResetEvent) act on before they
// set the event: each command runs its one call when its tag is of that type. Written from those
// commands' calls; the caller that builds the command hands the tag in.

/// <summary>SignalledTask resets it.</summary>
public interface ResettableTarget {
	void Reset();
}

/// <summary>SignalingJob closes its web request.</summary>
public interface WorkItem {
	void CloseWebRequest();
}

/// <summary>SignalingWorker calls A() on it.</summary>
public interface ResourceHolder {
	void A();
}

/// <summary>SignalingOperation closes it.</summary>
public interface NetIO {
	void Close();
}

/// <summary>EventSignalJob runs its work.</summary>
public interface RunnableJob {
	void DoWork();
}

/// <summary>CompletionSignaler stops it.</summary>
public interface Worker {
	void Stop();
}

namespace TorbeRo.Client {
	/// <summary>SignalingCommand calls A() on it.</summary>
	public interface Hv {
		void A();
	}
}
