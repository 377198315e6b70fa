// Stand-in for the Entitas ECS framework: the pool owning entities and groups cached per matcher, the shared Pools holder, CreateSystem.
using System;
using System.Collections.Generic;

namespace Entitas
{
    public class PoolMetaData
    {
        public readonly string poolName;
        public readonly string[] componentNames;

        public PoolMetaData(string poolName, string[] componentNames, Type[] componentTypes)
        {
            this.poolName = poolName;
            this.componentNames = componentNames;
        }
    }

    public partial class Pool
    {
        public readonly int totalComponents;
        public readonly PoolMetaData metaData;

        readonly HashSet<Entity> _entities = new HashSet<Entity>();
        readonly HashSet<Entity> _retainedEntities = new HashSet<Entity>();
        readonly Dictionary<IMatcher, Group> _groups = new Dictionary<IMatcher, Group>();
        readonly List<Group>[] _groupsForIndex;
        Entity[] _entitiesCache;
        int _creationIndex;

        public Pool(int totalComponents, int startCreationIndex, PoolMetaData metaData)
        {
            this.totalComponents = totalComponents;
            this.metaData = metaData;
            _creationIndex = startCreationIndex;
            _groupsForIndex = new List<Group>[totalComponents];
        }

        public Entity CreateEntity()
        {
            // Always builds a new entity. Entitas first pops a released entity off its stack of
            // reusable entities and only creates one when that stack is empty.
            var entity = new Entity(this, _creationIndex++);
            entity.Retain(this);
            _entities.Add(entity);
            _entitiesCache = null;
            return entity;
        }

        public void DestroyEntity(Entity entity)
        {
            if (entity == null || !_entities.Remove(entity)) throw new EntitasException(this + " does not contain " + entity + "!");
            _entitiesCache = null;
            entity.Destroy();
            entity.Release(this);
            if (entity.retainCount > 0) _retainedEntities.Add(entity);
        }

        public void DestroyAllEntities()
        {
            foreach (var entity in GetEntities()) DestroyEntity(entity);
            // Zero-owner entities are pruned here because Release raises no event. Entitas removes
            // each entity from its retained set as soon as its last owner releases it.
            _retainedEntities.RemoveWhere(e => e.retainCount == 0);
            if (_retainedEntities.Count != 0)
                throw new EntitasException(this + " still has " + _retainedEntities.Count + " retained entities: " + string.Join(", ", _retainedEntities));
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

        public Group GetGroup(IMatcher matcher)
        {
            Group group;
            if (_groups.TryGetValue(matcher, out group)) return group;
            group = new Group(matcher);
            foreach (var entity in GetEntities()) group.HandleEntitySilently(entity);
            _groups.Add(matcher, group);
            foreach (var index in matcher.indices)
            {
                if (_groupsForIndex[index] == null) _groupsForIndex[index] = new List<Group>();
                _groupsForIndex[index].Add(group);
            }
            return group;
        }

        public void ClearGroups()
        {
            foreach (var group in _groups.Values) group.RemoveAllEventHandlers();
            _groups.Clear();
            Array.Clear(_groupsForIndex, 0, _groupsForIndex.Length);
        }

        /// <summary>
        /// Empty because this stub keeps no component pools, while Entitas clears its per-index
        /// stacks of reusable components here.
        /// </summary>
        public void ClearComponentPools() { }

        public void Reset()
        {
            DestroyAllEntities();
            _creationIndex = 0;
        }

        internal void OnComponentAddedOrRemoved(Entity entity, int index, IComponent component)
        {
            var groups = _groupsForIndex[index];
            if (groups == null) return;
            var changed = new List<KeyValuePair<Group, GroupChanged>>();
            foreach (var group in groups.ToArray())
            {
                var handler = group.HandleEntity(entity);
                if (handler != null) changed.Add(new KeyValuePair<Group, GroupChanged>(group, handler));
            }
            foreach (var pair in changed) pair.Value(pair.Key, entity, index, component);
        }

        internal void OnComponentReplaced(Entity entity, int index, IComponent previousComponent, IComponent newComponent)
        {
            var groups = _groupsForIndex[index];
            if (groups == null) return;
            foreach (var group in groups.ToArray()) group.UpdateEntity(entity, index, previousComponent, newComponent);
        }

        public override string ToString() { return metaData.poolName + " Pool"; }
    }

    public partial class Pools
    {
        static Pools _sharedInstance;

        public static Pools sharedInstance
        {
            get { return _sharedInstance ?? (_sharedInstance = new Pools()); }
            set { _sharedInstance = value; }
        }

        public static Pool CreatePool(string poolName, int totalComponents, string[] componentNames, Type[] componentTypes)
        {
            return new Pool(totalComponents, 0, new PoolMetaData(poolName, componentNames, componentTypes));
        }
    }

    public static class PoolExtension
    {
        public static ISystem CreateSystem(this Pool pool, ISystem system)
        {
            var setPool = system as ISetPool;
            if (setPool != null) setPool.SetPool(pool);
            var reactiveSystem = system as IReactiveSystem;
            return reactiveSystem != null ? new ReactiveSystem(pool, reactiveSystem) : system;
        }
    }
}
