// Stand-in for the Unity engine: lets the example host and the tests see the stand-in's inner state.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Example")]
[assembly: InternalsVisibleTo("Tests")]
