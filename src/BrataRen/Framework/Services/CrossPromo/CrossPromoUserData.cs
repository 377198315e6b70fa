/*
 * Holds the local and remote promo data lists, and the constructor leaves both null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.Framework.Services.CrossPromo {
	internal class CrossPromoUserData {
		public List<CrossPromoData> localCrossPromoData;
		public List<CrossPromoData> remoteCrossPromoData;

		public CrossPromoUserData() {
		}
	}
}
