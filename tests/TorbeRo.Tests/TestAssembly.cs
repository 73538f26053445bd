// The parts keep process-wide state (global options, remoting channels, the windows' message
// loop), so the test collections run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
