/*
 * A plain data record for one cross-promo entry, filled either by JSON deserialization through the
 * parameterless constructor or built directly, with a copy constructor that duplicates every
 * field.
 */
using UnityEngine;

namespace BrataRen.Framework.Services.CrossPromo {
	public class CrossPromoData : System.IEquatable<CrossPromoData> {
		public CrossPromoType type;
		public string appTitle;
		public string campaignId;
		public string campaignName;
		public string creativeUrl;
		public string creativeId;

		public CrossPromoData(CrossPromoType i_type, string i_appTitle, string i_campaignId, string i_campaignName, string i_creativeUrl, string i_creativeId) {
			type = i_type;
			appTitle = i_appTitle;
			campaignId = i_campaignId;
			campaignName = i_campaignName;
			creativeUrl = i_creativeUrl;
			creativeId = i_creativeId;
		}

		public CrossPromoData(CrossPromoData otherData) {
			type = otherData.type;
			appTitle = otherData.appTitle;
			campaignId = otherData.campaignId;
			campaignName = otherData.campaignName;
			creativeUrl = otherData.creativeUrl;
			creativeId = otherData.creativeId;
		}

		public CrossPromoData() {
		}

		/// <summary>
		/// Equality ignores campaignName, so entries that differ only in name compare equal. The
		/// service's List.Contains check for creatives still in use relies on this.
		/// </summary>
		public bool Equals(CrossPromoData other) {
			return other == null ? false : (
				this.appTitle == other.appTitle &&
				this.type == other.type &&
				this.campaignId == other.campaignId &&
				this.creativeId == other.creativeId &&
				this.creativeUrl == other.creativeUrl);
		}

	}
}
