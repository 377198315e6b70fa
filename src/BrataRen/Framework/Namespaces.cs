// Namespaces the game's files import but no framework type fills; each needs one type to exist.
namespace BrataRen.Framework.Core.Service { internal static class NamespaceMarker {} }
namespace BrataRen.Framework.Core.Helpers { internal static class NamespaceMarker {} }
namespace BrataRen.Framework.CameraScaler { internal static class NamespaceMarker {} }
namespace BrataRen.Framework.View { internal static class NamespaceMarker {} }
namespace BrataRen.Framework.Services.Interface { internal static class NamespaceMarker {} }
namespace BrataRen.Framework.Services.Audio { internal static class NamespaceMarker {} }
