// Stand-in for DragonBones' Armature, Slot, DisplayData and Bone (no art): slots and bones exist under any name asked for;
// a slot's displays are the armature's skins by the art's naming, {armature}[D]_{slot}_01.._04 (D = the enemy team's colours).
using System.Collections.Generic;

namespace DragonBones
{
    public class Armature
    {
        public bool flipX;
        public readonly Animation animation;
        readonly UnityArmatureComponent proxy;
        readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();

        internal Armature(UnityArmatureComponent proxy)
        {
            this.proxy = proxy;
            animation = new Animation(this);
        }

        internal string name => string.IsNullOrEmpty(proxy.armatureName) ? proxy.name : proxy.armatureName;

        internal void Dispatch(EventObject e) => proxy.Dispatch(e);

        public Slot GetSlot(string name)
        {
            if (!slots.TryGetValue(name, out var s)) slots[name] = s = new Slot(this.name, name);
            return s;
        }

        public Bone GetBone(string name)
        {
            if (!bones.TryGetValue(name, out var b)) bones[name] = b = new Bone();
            return b;
        }
    }

    public class DisplayData
    {
        public string name;
    }

    public class Slot
    {
        public int displayIndex;
        public readonly List<DisplayData> _displayDatas = new List<DisplayData>();

        internal Slot(string skin, string slot)
        {
            foreach (var team in new[] { "", "D" })
                for (int lv = 1; lv <= 4; lv++) _displayDatas.Add(new DisplayData { name = skin + team + "_" + slot + "_0" + lv });
        }
    }

    public class BoneOffset
    {
        public float rotation;
    }

    public class Bone
    {
        public readonly BoneOffset offset = new BoneOffset();
    }
}
