// Stand-in for the anti-cheat toolkit's ObscuredInt: the value is kept XOR a random key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        int key, hidden;

        ObscuredInt(int value)
        {
            key = Random.Shared.Next(1, int.MaxValue);
            hidden = value ^ key;
        }

        int Value => hidden ^ key;

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt o) => o.Value;
        public static ObscuredInt operator ++(ObscuredInt o) => new ObscuredInt(o.Value + 1);
        public static ObscuredInt operator --(ObscuredInt o) => new ObscuredInt(o.Value - 1);
        public static ObscuredInt operator +(ObscuredInt a, ObscuredInt b) => new ObscuredInt(a.Value + b.Value);
        public static ObscuredInt operator -(ObscuredInt a, ObscuredInt b) => new ObscuredInt(a.Value - b.Value);
        public static bool operator ==(ObscuredInt a, ObscuredInt b) => a.Value == b.Value;
        public static bool operator !=(ObscuredInt a, ObscuredInt b) => a.Value != b.Value;
        public static bool operator <(ObscuredInt a, ObscuredInt b) => a.Value < b.Value;
        public static bool operator >(ObscuredInt a, ObscuredInt b) => a.Value > b.Value;
        public static bool operator <=(ObscuredInt a, ObscuredInt b) => a.Value <= b.Value;
        public static bool operator >=(ObscuredInt a, ObscuredInt b) => a.Value >= b.Value;

        public bool Equals(ObscuredInt other) => Value == other.Value;
        public override bool Equals(object obj) => obj is ObscuredInt o && Equals(o);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();
    }
}
