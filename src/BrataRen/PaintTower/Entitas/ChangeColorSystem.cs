/*
 * Execute system whose only state is the pool passed in through SetPool.
 */
using Entitas;
namespace BrataRen.PaintTower.Entitas
{
    public class ChangeColorSystem : IExecuteSystem, ISetPool
    {
        private Pool pool;
        public void SetPool(Pool pool)
        {
            this.pool = pool;
        }

        public void Execute()
        {
        }
    }
}
