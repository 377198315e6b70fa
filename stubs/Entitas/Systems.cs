// Stand-in for the Entitas ECS framework: Systems/Feature run in add order, and ReactiveSystem collecting (and retaining) entities on group events.
using System.Collections.Generic;

namespace Entitas
{
    public class Systems : IInitializeSystem, IExecuteSystem, ICleanupSystem, ITearDownSystem
    {
        readonly List<IInitializeSystem> _initializeSystems = new List<IInitializeSystem>();
        readonly List<IExecuteSystem> _executeSystems = new List<IExecuteSystem>();
        readonly List<ICleanupSystem> _cleanupSystems = new List<ICleanupSystem>();
        readonly List<ITearDownSystem> _tearDownSystems = new List<ITearDownSystem>();

        public virtual Systems Add(ISystem system)
        {
            var reactiveSystem = system as ReactiveSystem;
            ISystem subsystem = reactiveSystem != null ? reactiveSystem.subsystem : system;
            if (subsystem is IInitializeSystem) _initializeSystems.Add((IInitializeSystem)subsystem);
            if (system is IExecuteSystem) _executeSystems.Add((IExecuteSystem)system);
            if (subsystem is ICleanupSystem) _cleanupSystems.Add((ICleanupSystem)subsystem);
            if (subsystem is ITearDownSystem) _tearDownSystems.Add((ITearDownSystem)subsystem);
            return this;
        }

        public virtual void Initialize() { foreach (var system in _initializeSystems) system.Initialize(); }
        public virtual void Execute() { foreach (var system in _executeSystems) system.Execute(); }
        public virtual void Cleanup() { foreach (var system in _cleanupSystems) system.Cleanup(); }
        public virtual void TearDown() { foreach (var system in _tearDownSystems) system.TearDown(); }

        public void ClearReactiveSystems()
        {
            foreach (var system in _executeSystems)
            {
                if (system is ReactiveSystem) ((ReactiveSystem)system).Clear();
                if (system is Systems) ((Systems)system).ClearReactiveSystems();
            }
        }
    }

    public class Feature : Systems
    {
        public Feature(string name) { }
    }

    public class ReactiveSystem : IExecuteSystem
    {
        public readonly IReactiveExecuteSystem subsystem;
        readonly HashSet<Entity> _collectedEntities = new HashSet<Entity>();
        readonly List<Entity> _buffer = new List<Entity>();

        public ReactiveSystem(Pool pool, IReactiveSystem subSystem)
        {
            subsystem = subSystem;
            var trigger = subSystem.trigger;
            var group = pool.GetGroup(trigger.trigger);
            if (trigger.eventType != GroupEventType.OnEntityRemoved) group.OnEntityAdded += Collect;
            if (trigger.eventType != GroupEventType.OnEntityAdded) group.OnEntityRemoved += Collect;
        }

        void Collect(Group group, Entity entity, int index, IComponent component)
        {
            if (_collectedEntities.Add(entity)) entity.Retain(_collectedEntities);
        }

        public void Clear()
        {
            foreach (var entity in _collectedEntities) entity.Release(_collectedEntities);
            _collectedEntities.Clear();
        }

        public void Execute()
        {
            if (_collectedEntities.Count == 0) return;
            foreach (var entity in _collectedEntities) _buffer.Add(entity.Retain(this));
            Clear();
            // The finally releases and empties the buffer even when the subsystem throws. Entitas
            // releases its buffer only after Execute returns normally, so there a throwing
            // subsystem leaves those entities retained.
            try
            {
                subsystem.Execute(_buffer);
            }
            finally
            {
                foreach (var entity in _buffer) entity.Release(this);
                _buffer.Clear();
            }
        }
    }
}
