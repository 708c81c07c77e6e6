// Tests swap the static Licensing.LicenseCheckFactory and scan the Mitevik.*.dll files: run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
