namespace BrataRen.Framework.Services.Store
{
    public class StoreItemData
    {
        public string id;
        /// <summary>
        /// Localised price as the store shows it, e.g. "$2.99".
        /// </summary>
        public string priceText;
        public bool isPurchased;
    }
}
