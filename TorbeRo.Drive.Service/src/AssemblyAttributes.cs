using System.Runtime.CompilerServices;

// The tests reach the service's internal parts (the operation tracker, the licence state) directly.
[assembly: InternalsVisibleTo("TorbeRo.Tests")]
