using System.Runtime.CompilerServices;

// The server stand-in speaks the same protocol with these classes; the tests reach them too.
[assembly: InternalsVisibleTo("Server")]
[assembly: InternalsVisibleTo("Game.Tests")]
