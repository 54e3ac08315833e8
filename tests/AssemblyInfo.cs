using Xunit;

// Every test drives a real game on one thread: none run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
