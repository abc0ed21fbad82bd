// The engine stand-in is one global game: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
