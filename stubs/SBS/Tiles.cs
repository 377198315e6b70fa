// Stand-in for the SBS tiles library (headless): src only imports its namespace.
namespace SBS.Tiles
{
    internal static class TilesNamespace { }
}
