/*
 * An empty value type with no fields or members.
 */
namespace BrataRen.Framework.Services.ABTesting
{
  public struct GABTest
  {
  }
}
