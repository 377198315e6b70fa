/*
 * Bubble data read by BubbleSystem: type, spawn position, and instantiated and popped flags.
 */
using Entitas;
using Entitas.CodeGenerator;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas {

    [Game]
    public class BubbleComponent : IComponent {
		public BubbleType type;
		public Vector3 position;
		public bool isInstantiated;
        public bool isPopped;
	}

}
