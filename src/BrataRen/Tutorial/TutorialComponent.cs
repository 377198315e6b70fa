/*
 * Entitas component holding the game pool's single current tutorial event name.
 */
using Entitas;
using Entitas.CodeGenerator;
using BrataRen;
using BrataRen.PaintTower.Bus;
using BrataRen.Tutorial;
using UnityEngine;

namespace BrataRen.Tutorial
{
	[Game]
	[SingleEntity]
	public class TutorialComponent : IComponent
	{
		public string eventName;
	}

}
