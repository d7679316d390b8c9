// Stand-in for Anti-Cheat Toolkit (CodeStage ACTk): ObscuredInt/Float/Double/Bool keep their value XOR-masked with a
// random key beside a plain decoy; a read that finds the decoy changed (a memory editor's work) reports to the
// ObscuredCheatingDetector.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	static class ObscuredKey
	{
		[ThreadStatic] static Random random;

		internal static int Next()
		{
			if (random == null) random = new Random();
			return random.Next(1, int.MaxValue);
		}

		internal static long NextLong()
		{
			return ((long)Next() << 32) ^ Next();
		}
	}

	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IFormattable
	{
		int currentCryptoKey;
		int hiddenValue;
		int fakeValue;

		ObscuredInt(int value)
		{
			currentCryptoKey = ObscuredKey.Next();
			hiddenValue = value ^ currentCryptoKey;
			fakeValue = value;
		}

		int InternalDecrypt()
		{
			int value = hiddenValue ^ currentCryptoKey;
			if (value != fakeValue) ObscuredCheatingDetector.Report();
			return value;
		}

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.InternalDecrypt(); }
		public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.InternalDecrypt() + 1); }
		public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.InternalDecrypt() - 1); }

		public bool Equals(ObscuredInt other) { return InternalDecrypt() == other.InternalDecrypt(); }
		public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
		public override int GetHashCode() { return InternalDecrypt().GetHashCode(); }
		public int CompareTo(ObscuredInt other) { return InternalDecrypt().CompareTo(other.InternalDecrypt()); }
		public override string ToString() { return InternalDecrypt().ToString(); }
		public string ToString(string format) { return InternalDecrypt().ToString(format); }
		public string ToString(string format, IFormatProvider provider) { return InternalDecrypt().ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IFormattable
	{
		int currentCryptoKey;
		int hiddenValue;
		float fakeValue;

		ObscuredFloat(float value)
		{
			currentCryptoKey = ObscuredKey.Next();
			hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
			fakeValue = value;
		}

		/// <summary>
		/// Any change in the bits reports here. In ACTk, by contrast, a float must differ from its
		/// decoy by more than the detector's floatEpsilon before it counts as cheating.
		/// </summary>
		float InternalDecrypt()
		{
			int bits = hiddenValue ^ currentCryptoKey;
			if (bits != BitConverter.SingleToInt32Bits(fakeValue)) ObscuredCheatingDetector.Report();
			return BitConverter.Int32BitsToSingle(bits);
		}

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.InternalDecrypt(); }
		public static ObscuredFloat operator ++(ObscuredFloat input) { return new ObscuredFloat(input.InternalDecrypt() + 1f); }
		public static ObscuredFloat operator --(ObscuredFloat input) { return new ObscuredFloat(input.InternalDecrypt() - 1f); }

		public bool Equals(ObscuredFloat other) { return InternalDecrypt().Equals(other.InternalDecrypt()); }
		public override bool Equals(object obj) { return obj is ObscuredFloat o && Equals(o); }
		public override int GetHashCode() { return InternalDecrypt().GetHashCode(); }
		public int CompareTo(ObscuredFloat other) { return InternalDecrypt().CompareTo(other.InternalDecrypt()); }
		public override string ToString() { return InternalDecrypt().ToString(); }
		public string ToString(string format) { return InternalDecrypt().ToString(format); }
		public string ToString(string format, IFormatProvider provider) { return InternalDecrypt().ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredDouble : IEquatable<ObscuredDouble>, IComparable<ObscuredDouble>, IFormattable
	{
		long currentCryptoKey;
		long hiddenValue;
		double fakeValue;

		ObscuredDouble(double value)
		{
			currentCryptoKey = ObscuredKey.NextLong();
			hiddenValue = BitConverter.DoubleToInt64Bits(value) ^ currentCryptoKey;
			fakeValue = value;
		}

		double InternalDecrypt()
		{
			long bits = hiddenValue ^ currentCryptoKey;
			if (bits != BitConverter.DoubleToInt64Bits(fakeValue)) ObscuredCheatingDetector.Report();
			return BitConverter.Int64BitsToDouble(bits);
		}

		public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble(value); }
		public static implicit operator double(ObscuredDouble value) { return value.InternalDecrypt(); }
		public static ObscuredDouble operator ++(ObscuredDouble input) { return new ObscuredDouble(input.InternalDecrypt() + 1d); }
		public static ObscuredDouble operator --(ObscuredDouble input) { return new ObscuredDouble(input.InternalDecrypt() - 1d); }

		public bool Equals(ObscuredDouble other) { return InternalDecrypt().Equals(other.InternalDecrypt()); }
		public override bool Equals(object obj) { return obj is ObscuredDouble o && Equals(o); }
		public override int GetHashCode() { return InternalDecrypt().GetHashCode(); }
		public int CompareTo(ObscuredDouble other) { return InternalDecrypt().CompareTo(other.InternalDecrypt()); }
		public override string ToString() { return InternalDecrypt().ToString(); }
		public string ToString(string format) { return InternalDecrypt().ToString(format); }
		public string ToString(string format, IFormatProvider provider) { return InternalDecrypt().ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		byte currentCryptoKey;
		int hiddenValue;
		bool fakeValue;

		ObscuredBool(bool value)
		{
			currentCryptoKey = (byte)(ObscuredKey.Next() % 150 + 100);
			hiddenValue = (value ? 213 : 181) ^ currentCryptoKey;
			fakeValue = value;
		}

		bool InternalDecrypt()
		{
			bool value = (hiddenValue ^ currentCryptoKey) == 213;
			if (value != fakeValue) ObscuredCheatingDetector.Report();
			return value;
		}

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool value) { return value.InternalDecrypt(); }

		public bool Equals(ObscuredBool other) { return InternalDecrypt() == other.InternalDecrypt(); }
		public override bool Equals(object obj) { return obj is ObscuredBool o && Equals(o); }
		public override int GetHashCode() { return InternalDecrypt().GetHashCode(); }
		public override string ToString() { return InternalDecrypt().ToString(); }
	}
}
