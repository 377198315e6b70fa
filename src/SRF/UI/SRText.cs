/*
 * Text component that raises LayoutDirty with itself each time its layout is marked dirty, after
 * the base handling.
 */
namespace SRF.UI
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	[AddComponentMenu("SRF/UI/SRText")]
	public class SRText : Text
	{
		public event Action<SRText> LayoutDirty;

		public override void SetLayoutDirty()
		{
			base.SetLayoutDirty();
			if (LayoutDirty != null)
				LayoutDirty(this);
		}
	}
}
