// The app's state is process-wide (the static database connection, the data folder in HOME),
// as on a phone, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
