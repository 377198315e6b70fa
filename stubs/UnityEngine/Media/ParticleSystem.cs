// Stand-in for Unity's ParticleSystem (headless): stores its state and main module colour, shows nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        // Like Unity's, a copy of the module still writes to its system.
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value; }
        }

        MinMaxGradient startColor = Color.white;
        public MainModule main => new MainModule(this);
        public int particleCount { get; private set; }

        public void Emit(int count) => particleCount += count;
        public void Simulate(float t, bool withChildren, bool restart) { }
    }
}
