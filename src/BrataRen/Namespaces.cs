// Namespaces the game's files import but no other type fills; each needs one type to exist.
namespace BrataRen.PaintTower.Loading { internal static class NamespaceMarker {} }
namespace BrataRen.Common.Loading { internal static class NamespaceMarker {} }
namespace BrataRen.PTLib.Social.DB { internal static class NamespaceMarker {} }
namespace BrataRen.Analytics { internal static class NamespaceMarker {} }
namespace BrataRen.Localization { internal static class NamespaceMarker {} }
namespace BrataRen.Themes { internal static class NamespaceMarker {} }
