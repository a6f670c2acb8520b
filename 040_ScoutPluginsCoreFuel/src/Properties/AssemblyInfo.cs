using System.Runtime.CompilerServices;

// The V5 detectors and filters are internal; the tests run them directly.
[assembly: InternalsVisibleTo("Scout.Tests")]
