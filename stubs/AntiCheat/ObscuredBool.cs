// Stand-in for the anti-cheat toolkit's ObscuredBool: the value is kept XOR a random key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredBool
    {
        int key, hidden;

        public static implicit operator ObscuredBool(bool value)
        {
            int key = Random.Shared.Next(1, int.MaxValue);
            return new ObscuredBool { key = key, hidden = (value ? 1 : 0) ^ key };
        }

        public static implicit operator bool(ObscuredBool o) => (o.hidden ^ o.key) != 0;
        public override string ToString() => ((bool)this).ToString();
    }
}
