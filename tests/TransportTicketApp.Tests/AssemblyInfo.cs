using Xunit;

// Tests share static state (AccessContext, the device), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
