using Xunit;

// Tests change the current folder and start loopback stand-ins: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
