// Replacement of the Anti-Cheat Toolkit: obscured value types as plain wrappers that convert both ways.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt : IFormattable
    {
        /// <summary>
        /// The int is stored as is, with no encryption in memory, unlike the Anti-Cheat Toolkit's
        /// obscured types, which keep the value encrypted and decrypt it on read.
        /// </summary>
        int m_value;
        public static implicit operator ObscuredInt(int v) { return new ObscuredInt { m_value = v }; }
        public static implicit operator int(ObscuredInt v) { return v.m_value; }
        public override string ToString() { return m_value.ToString(); }
        public string ToString(string format, IFormatProvider provider) { return m_value.ToString(format, provider); }
        public override bool Equals(object obj) { return obj is ObscuredInt && ((ObscuredInt)obj).m_value == m_value; }
        public override int GetHashCode() { return m_value.GetHashCode(); }
    }

    public struct ObscuredLong : IFormattable
    {
        /// <summary>
        /// As with ObscuredInt, the long is kept in plain form here rather than encrypted.
        /// </summary>
        long m_value;
        public static implicit operator ObscuredLong(long v) { return new ObscuredLong { m_value = v }; }
        public static implicit operator long(ObscuredLong v) { return v.m_value; }
        public override string ToString() { return m_value.ToString(); }
        public string ToString(string format, IFormatProvider provider) { return m_value.ToString(format, provider); }
        public override bool Equals(object obj) { return obj is ObscuredLong && ((ObscuredLong)obj).m_value == m_value; }
        public override int GetHashCode() { return m_value.GetHashCode(); }
    }

    public struct ObscuredFloat : IFormattable
    {
        /// <summary>
        /// As with ObscuredInt, the float is kept in plain form here rather than encrypted.
        /// </summary>
        float m_value;
        public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat { m_value = v }; }
        public static implicit operator float(ObscuredFloat v) { return v.m_value; }
        public override string ToString() { return m_value.ToString(); }
        public string ToString(string format, IFormatProvider provider) { return m_value.ToString(format, provider); }
        public override bool Equals(object obj) { return obj is ObscuredFloat && ((ObscuredFloat)obj).m_value == m_value; }
        public override int GetHashCode() { return m_value.GetHashCode(); }
    }

    public struct ObscuredBool
    {
        bool m_value;
        public static implicit operator ObscuredBool(bool v) { return new ObscuredBool { m_value = v }; }
        public static implicit operator bool(ObscuredBool v) { return v.m_value; }
        public override string ToString() { return m_value.ToString(); }
        public override bool Equals(object obj) { return obj is ObscuredBool && ((ObscuredBool)obj).m_value == m_value; }
        public override int GetHashCode() { return m_value.GetHashCode(); }
    }
}
