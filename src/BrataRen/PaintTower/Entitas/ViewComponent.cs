/*
 * Links an entity to the GameObject that displays it.
 */
using UnityEngine;
using Entitas;

namespace BrataRen.PaintTower.Entitas
{
    [Game]
    public class ViewComponent : IComponent
    {
        public GameObject gameObject;
    }
}
