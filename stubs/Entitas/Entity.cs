// Stand-in for the Entitas ECS framework: an entity holding components by index, retained per owner, reporting changes to its pool's groups.
using System.Collections.Generic;

namespace Entitas
{
    public partial class Entity
    {
        readonly IComponent[] _components;
        readonly string[] _componentNames;
        readonly HashSet<object> _owners = new HashSet<object>();
        internal Pool _pool;

        public int creationIndex { get; private set; }
        public int retainCount { get { return _owners.Count; } }

        internal Entity(Pool pool, int creationIndex)
        {
            _pool = pool;
            this.creationIndex = creationIndex;
            _components = new IComponent[pool.totalComponents];
            _componentNames = pool.metaData.componentNames;
        }

        string Name(int index) { return _componentNames != null && index < _componentNames.Length ? _componentNames[index] : index.ToString(); }

        void EnsureEnabled(string action, int index)
        {
            if (_pool == null) throw new EntitasException("Cannot " + action + " component '" + Name(index) + "' on destroyed " + this + "!");
        }

        public Entity AddComponent(int index, IComponent component)
        {
            EnsureEnabled("add", index);
            // Throws a plain EntitasException. Entitas throws EntityAlreadyHasComponentException
            // here, a subclass of it, and its other entity checks also use their own subclasses.
            if (HasComponent(index)) throw new EntitasException("Cannot add component '" + Name(index) + "' to " + this + "! It already has it.");
            _components[index] = component;
            _pool.OnComponentAddedOrRemoved(this, index, component);
            return this;
        }

        public Entity RemoveComponent(int index)
        {
            EnsureEnabled("remove", index);
            if (!HasComponent(index)) throw new EntitasException("Cannot remove component '" + Name(index) + "' from " + this + "! It does not have it.");
            Replace(index, null);
            return this;
        }

        public Entity ReplaceComponent(int index, IComponent component)
        {
            EnsureEnabled("replace", index);
            if (HasComponent(index)) Replace(index, component);
            else if (component != null) AddComponent(index, component);
            return this;
        }

        void Replace(int index, IComponent replacement)
        {
            var previous = _components[index];
            _components[index] = replacement;
            if (replacement != null) _pool.OnComponentReplaced(this, index, previous, replacement);
            else _pool.OnComponentAddedOrRemoved(this, index, previous);
        }

        public IComponent GetComponent(int index)
        {
            if (!HasComponent(index)) throw new EntitasException("Cannot get component '" + Name(index) + "' from " + this + "! It does not have it.");
            return _components[index];
        }

        public bool HasComponent(int index) { return _components[index] != null; }

        public bool HasComponents(int[] indices)
        {
            foreach (var i in indices) if (_components[i] == null) return false;
            return true;
        }

        public bool HasAnyComponent(int[] indices)
        {
            foreach (var i in indices) if (_components[i] != null) return true;
            return false;
        }

        internal void Destroy()
        {
            for (int i = 0; i < _components.Length; i++) if (_components[i] != null) Replace(i, null);
            _pool = null;
        }

        public Entity Retain(object owner)
        {
            if (!_owners.Add(owner)) throw new EntitasException(this + " is already retained by " + owner + "!");
            return this;
        }

        public void Release(object owner)
        {
            // Only drops the owner. When the last owner releases an entity, Entitas raises
            // OnEntityReleased so its pool can reuse the entity; this stub raises nothing.
            if (!_owners.Remove(owner)) throw new EntitasException(this + " is not retained by " + owner + "!");
        }

        public override string ToString()
        {
            var names = new List<string>();
            for (int i = 0; i < _components.Length; i++) if (_components[i] != null) names.Add(Name(i));
            return "Entity_" + creationIndex + "(*" + retainCount + ")(" + string.Join(", ", names) + ")";
        }
    }
}
