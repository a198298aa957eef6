using Xunit;

// The engine stand-in's state (scenes, frame loop) is global: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
