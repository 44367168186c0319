// Stand-in for the Unity engine (not Unity's code): layer bit mask and the project's layer-name table.
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>Layer names by index: Unity's "Default" and the names the game asks for.</summary>
        static readonly string[] names = { "Default", null, null, null, null, null, null, null, "Ground" };

        int mask;

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int bits) { return new LayerMask { mask = bits }; }

        public static int NameToLayer(string layerName) { return layerName == null ? -1 : System.Array.IndexOf(names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int bits = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) bits |= 1 << layer;
            }
            return bits;
        }
    }
}
