// Stand-in for the anti-cheat toolkit's ObscuredBool: the value is kept XOR a random key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        int key, hidden;

        ObscuredBool(bool value)
        {
            key = Random.Shared.Next(1, int.MaxValue);
            hidden = (value ? 1 : 0) ^ key;
        }

        bool Value => (hidden ^ key) != 0;

        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
        public static implicit operator bool(ObscuredBool o) => o.Value;
        public static bool operator ==(ObscuredBool a, ObscuredBool b) => a.Value == b.Value;
        public static bool operator !=(ObscuredBool a, ObscuredBool b) => a.Value != b.Value;

        public bool Equals(ObscuredBool other) => Value == other.Value;
        public override bool Equals(object obj) => obj is ObscuredBool o && Equals(o);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();
    }
}
