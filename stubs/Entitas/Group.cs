// Stand-in for the Entitas ECS framework: a group of the entities matching a matcher, with synchronous added/removed events.
using System.Collections.Generic;

namespace Entitas
{
    public delegate void GroupChanged(Group group, Entity entity, int index, IComponent component);

    public class Group
    {
        public event GroupChanged OnEntityAdded;
        public event GroupChanged OnEntityRemoved;

        readonly IMatcher _matcher;
        readonly HashSet<Entity> _entities = new HashSet<Entity>();
        Entity[] _entitiesCache;

        public Group(IMatcher matcher) { _matcher = matcher; }

        internal void HandleEntitySilently(Entity entity)
        {
            if (_matcher.Matches(entity) && _entities.Add(entity)) _entitiesCache = null;
        }

        internal GroupChanged HandleEntity(Entity entity)
        {
            if (_matcher.Matches(entity))
            {
                if (!_entities.Add(entity)) return null;
                _entitiesCache = null;
                return OnEntityAdded;
            }
            if (!_entities.Remove(entity)) return null;
            _entitiesCache = null;
            return OnEntityRemoved;
        }

        internal void UpdateEntity(Entity entity, int index, IComponent previousComponent, IComponent newComponent)
        {
            if (!_entities.Contains(entity)) return;
            if (OnEntityRemoved != null) OnEntityRemoved(this, entity, index, previousComponent);
            if (OnEntityAdded != null) OnEntityAdded(this, entity, index, newComponent);
        }

        internal void RemoveAllEventHandlers()
        {
            OnEntityAdded = null;
            OnEntityRemoved = null;
        }

        public Entity[] GetEntities()
        {
            if (_entitiesCache == null)
            {
                _entitiesCache = new Entity[_entities.Count];
                _entities.CopyTo(_entitiesCache);
            }
            return _entitiesCache;
        }

        public Entity GetSingleEntity()
        {
            if (_entities.Count > 1) throw new EntitasException("Cannot get the single entity from " + this + "! It contains " + _entities.Count + " entities.");
            foreach (var entity in _entities) return entity;
            return null;
        }

        public override string ToString() { return "Group(" + _matcher + ")"; }
    }
}
