/*
 * Entitas system that, on initialize, restores the saved tutorial event name into the pool unless
 * the tutorial is done. When the tutorial component is added, it publishes that event on
 * TutorialBus. It then sends GameEvent.TUTORIAL with the current step id, or TUTORIAL_DONE for
 * "tutorialEnd".
 */
using Entitas;
using BrataRen;
using BrataRen.PaintTower.Bus;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.Tutorial
{
	public class TutorialSystem : ISetPool, IInitializeSystem, IReactiveSystem
	{
		Pool pool;

		public void SetPool(Pool pool)
		{
			this.pool = pool;
		}

		public TriggerOnEvent trigger
		{
			get { return GameMatcher.Tutorial.OnEntityAdded(); }
		}

		public void Initialize()
		{
			if (!GameServices.TutorialManager.IsTutorialDone())
			{
				Pools.sharedInstance.game.ReplaceTutorial(GameServices.TutorialManager.GetTutorialEventName());
			}
		}

		public void Execute(List<Entity> entities)
		{
			// Events already marked done are not published again.
			if (pool.hasTutorial && pool.tutorial.eventName != null && !GameServices.TutorialManager.IsEventDone(pool.tutorial.eventName))
			{
				TutorialBus.PublishGameEvent(pool.tutorial.eventName);
				if (!pool.tutorial.eventName.Equals("tutorialEnd"))
					SimpleBus.PublishGameEvent(GameEvent.TUTORIAL, new Dictionary<string, object>(){{"step", GameServices.TutorialManager.GetCurrentTutorialStepData().stepId}});
				else
					SimpleBus.PublishGameEvent(GameEvent.TUTORIAL_DONE, null);
			}
		}
	}

}
