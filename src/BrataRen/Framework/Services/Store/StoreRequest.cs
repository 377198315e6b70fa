/*
 * A store request is run with Execute and released with Destroy.
 */
namespace BrataRen.Framework.Services.Store
{
    public interface IStoreRequest
    {
        void Destroy();
        void Execute();
    }

    public delegate void OnPurchaseProductHandler(StoreItemData product);
}
