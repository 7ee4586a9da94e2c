using Xunit;

// WinForms under Mono is not safe to drive from several threads at once, and Mono's assembly
// loader has been seen to crash when test classes load the libraries in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
