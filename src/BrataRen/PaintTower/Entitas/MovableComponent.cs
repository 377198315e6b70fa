/*
 * Data-less marker; AnimationSystem scrolls every entity carrying it along with the camera.
 */
using Entitas;

namespace BrataRen.PaintTower.Entitas{

	[Game]
	public class MovableComponent : IComponent {
	}
}
