/*
 * Declares image or video promo kinds and per-app cross-promotion data.
 */
namespace BrataRen.CrossPromo
{
	public enum CrossPromoType
	{
		IMAGE,
		VIDEO
	}

	public struct CrossPromoData
	{
		public string appTitle;
		public string videoUrl;
		public string videoStringID;
		public string appID; 
	}
}
