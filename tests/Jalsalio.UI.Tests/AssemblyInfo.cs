using Xunit;

// The tests share the registry, SimpleIoc.Default and the service's pipe: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
