using Xunit;

// Mono's Windows Forms are not safe for forms created on several threads at once, and some
// tests set process-wide state (the console, the logger): the test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
