using Xunit;

// The engine stand-in's host loop, the Steam client and the save folder are process-wide, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
