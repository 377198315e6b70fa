/*
 * Recolours the sprite on its first child whenever a TILE_COLOR event arrives. It subscribes in
 * Awake and unsubscribes in OnDestroy. The event's "color" entry must hold a Color.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using BrataRen.PaintTower.Bus;

public class InputTileVisualController : MonoBehaviour
{
	public InputTileVisualController ()
	{}

	void Awake ()
	{
		SimpleBus.SubscribeGameEvent (GameEvent.TILE_COLOR, OnTileColorChange);
	}

	void OnDestroy ()
	{
		SimpleBus.UnSubscribeGameEvent (GameEvent.TILE_COLOR, OnTileColorChange);
	}

	private void OnTileColorChange (Dictionary<string, object> data)
	{
		var color = (Color) data ["color"];

		this.transform.GetChild(0).GetComponent<SpriteRenderer>().color = color;
	}
}
