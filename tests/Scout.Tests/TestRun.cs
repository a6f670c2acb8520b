using Xunit;

// Mono's class loader has crashed the test host now and then when test classes ran side by side;
// the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
