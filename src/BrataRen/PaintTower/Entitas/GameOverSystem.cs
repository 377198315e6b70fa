/*
 * Reacts to a GameOver component being added by clearing pending inputs and calling
 * RewardBeforeEndGame(false).
 */
using Entitas;
using BrataRen.PaintTower.Loading;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas{
    public class GameOverSystem : IReactiveSystem, ISetPool{

        private Pool pool;

        public TriggerOnEvent trigger {
            get { return GameMatcher.GameOver.OnEntityAdded(); }
        }

        private Group viewGroup;

        

        /// <summary>
        /// Runs once per batch, not once per entity, and does not read isQuit.
        /// </summary>
        public void Execute(List<Entity> entities) {
            InputController.Instance.ClearInputs();
            Main.Instance.RewardBeforeEndGame(false);
        }

        void ISetPool.SetPool(Pool pool) {
            this.pool = pool;
        }
    }
}
