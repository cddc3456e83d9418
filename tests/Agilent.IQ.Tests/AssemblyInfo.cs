// The tests set process-wide state (the MSI table's environment variable, the working folder).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
