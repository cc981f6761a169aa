using Xunit;

// Mono's Windows Forms drives one X connection for the whole process and is not safe for forms
// built on several threads at once, and many tests share the program's global settings: the test
// classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
