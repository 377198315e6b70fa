// Stand-in for the Entitas ECS framework (Pool/Pools API): component and system interfaces, triggers, code generator attributes.
using System;
using System.Collections.Generic;

namespace Entitas
{
    public interface IComponent { }
    public interface ISystem { }
    public interface ISetPool { void SetPool(Pool pool); }
    public interface IInitializeSystem : ISystem { void Initialize(); }
    public interface IExecuteSystem : ISystem { void Execute(); }
    public interface ICleanupSystem : ISystem { void Cleanup(); }
    public interface ITearDownSystem : ISystem { void TearDown(); }
    public interface IReactiveExecuteSystem : ISystem { void Execute(List<Entity> entities); }
    public interface IReactiveSystem : IReactiveExecuteSystem { TriggerOnEvent trigger { get; } }

    public enum GroupEventType { OnEntityAdded, OnEntityRemoved, OnEntityAddedOrRemoved }

    public struct TriggerOnEvent
    {
        public IMatcher trigger;
        public GroupEventType eventType;

        public TriggerOnEvent(IMatcher trigger, GroupEventType eventType)
        {
            this.trigger = trigger;
            this.eventType = eventType;
        }
    }

    public static class TriggerOnEventMatcherExtension
    {
        public static TriggerOnEvent OnEntityAdded(this IMatcher matcher) { return new TriggerOnEvent(matcher, GroupEventType.OnEntityAdded); }
        public static TriggerOnEvent OnEntityRemoved(this IMatcher matcher) { return new TriggerOnEvent(matcher, GroupEventType.OnEntityRemoved); }
        public static TriggerOnEvent OnEntityAddedOrRemoved(this IMatcher matcher) { return new TriggerOnEvent(matcher, GroupEventType.OnEntityAddedOrRemoved); }
    }

    public class EntitasException : Exception
    {
        public EntitasException(string message) : base(message) { }
    }
}

namespace Entitas.CodeGenerator
{
    public class PoolAttribute : Attribute
    {
        /// <summary>
        /// Discards the pool name, whereas the Entitas attribute keeps it for the code generator to
        /// read.
        /// </summary>
        public PoolAttribute(string poolName) { }
    }

    public class SingleEntityAttribute : Attribute { }
}
