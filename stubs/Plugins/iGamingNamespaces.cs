// Stand-in for the project's outside DLLs: the namespaces that lobby files name in a using
// directive. The tree uses none of their types; each holds one internal marker, as a namespace
// with no type doesn't reach another assembly.
namespace iGamingDataDef { class Marker { } }
namespace iGamingDll.iGIconSpecialEV { class Marker { } }
namespace KindOffers { class Marker { } }
