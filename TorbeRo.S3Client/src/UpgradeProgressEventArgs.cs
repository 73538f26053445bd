/*
 * Event data for schema upgrades: ArchiveDatabase sets the stage to Disabled before migrating and
 * Enabled afterward.
 */
using System;

public class UpgradeProgressEventArgs : EventArgs {
	private FeatureState stage;
	private object state;

	public FeatureState GetStage() {
		return this.stage;
	}

	public void SetStage(FeatureState value) {
		this.stage = value;
	}

	public object GetState() {
		return this.state;
	}

	public void SetState(object value) {
		this.state = value;
	}
}
