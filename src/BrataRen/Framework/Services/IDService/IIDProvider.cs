/*
 * Supplies an ID value and the key naming it, for IIDService.RegisterIDProvider.
 */
using BrataRen.Framework.Core.Service;

namespace BrataRen.Framework.Services.IDService
{
  public interface IIDProvider
  {
    string GetIDKey();
    string GetID();
  }
}
