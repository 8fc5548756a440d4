// The app, the SDKs and the device are process-wide singletons, as on a phone: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
