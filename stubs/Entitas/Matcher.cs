// Stand-in for the Entitas ECS framework: matchers (AllOf / NoneOf) with value equality, so groups are cached per matcher.
using System.Linq;

namespace Entitas
{
    public interface IMatcher
    {
        int[] indices { get; }
        bool Matches(Entity entity);
    }

    public class Matcher : IMatcher
    {
        int[] _allOf = new int[0];
        int[] _noneOf = new int[0];

        public int[] indices { get; private set; }

        public static Matcher AllOf(params int[] indices)
        {
            var matcher = new Matcher();
            matcher._allOf = Merge(indices);
            matcher.indices = matcher._allOf;
            return matcher;
        }

        /// <summary>
        /// Takes every index of each given matcher, and NoneOf below does the same. Entitas instead
        /// throws a MatcherException unless each given matcher has exactly one index.
        /// </summary>
        public static Matcher AllOf(params IMatcher[] matchers) { return AllOf(matchers.SelectMany(m => m.indices).ToArray()); }

        public Matcher NoneOf(params IMatcher[] matchers)
        {
            _noneOf = Merge(matchers.SelectMany(m => m.indices));
            indices = Merge(_allOf.Concat(_noneOf));
            return this;
        }

        static int[] Merge(System.Collections.Generic.IEnumerable<int> indices) { return indices.Distinct().OrderBy(i => i).ToArray(); }

        public bool Matches(Entity entity) { return entity.HasComponents(_allOf) && !entity.HasAnyComponent(_noneOf); }

        public override bool Equals(object obj)
        {
            var other = obj as Matcher;
            return other != null && _allOf.SequenceEqual(other._allOf) && _noneOf.SequenceEqual(other._noneOf);
        }

        public override int GetHashCode()
        {
            int hash = _allOf.Length;
            foreach (var i in _allOf) hash = hash * 31 + i;
            foreach (var i in _noneOf) hash = hash * 37 + i;
            return hash;
        }

        public override string ToString()
        {
            return "AllOf(" + string.Join(", ", _allOf) + ")" + (_noneOf.Length > 0 ? ".NoneOf(" + string.Join(", ", _noneOf) + ")" : "");
        }
    }
}
