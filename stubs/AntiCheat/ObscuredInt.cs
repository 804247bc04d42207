// Stand-in for the anti-cheat toolkit's ObscuredInt: the value is kept XOR a random key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        int key, hidden;

        public static implicit operator ObscuredInt(int value)
        {
            int key = Random.Shared.Next(1, int.MaxValue);
            return new ObscuredInt { key = key, hidden = value ^ key };
        }

        public static implicit operator int(ObscuredInt o) => o.hidden ^ o.key;
        public override string ToString() => ((int)this).ToString();
    }
}
