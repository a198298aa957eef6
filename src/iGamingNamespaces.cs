// Namespaces of the project's DLLs that lobby files name in a using directive; the tree uses
// none of their types.
namespace iGamingDataDef { }
namespace iGamingDll.iGIconSpecialEV { }
namespace KindOffers { }
