using System.Runtime.CompilerServices;

// The tests reach the part's internal helpers (chunk splitter, PEM reader, key and link parsers).
[assembly: InternalsVisibleTo("TorbeRo.Tests")]
