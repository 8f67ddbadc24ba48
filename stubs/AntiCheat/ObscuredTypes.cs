// Stand-in for the anti-cheat toolkit's obscured types: they hold their values plainly; the crypto keys
// are kept and not used.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt
	{
		internal static int _cryptoKey;

		int _value;

		public static void SetNewCryptoKey(int newKey)
		{
			_cryptoKey = newKey;
		}

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt { _value = value };
		}

		public static implicit operator int(ObscuredInt value)
		{
			return value._value;
		}

		public static ObscuredInt operator ++(ObscuredInt value)
		{
			return value._value + 1;
		}

		public static ObscuredInt operator --(ObscuredInt value)
		{
			return value._value - 1;
		}

		public override string ToString()
		{
			return _value.ToString();
		}
	}

	/// <summary>
	/// ObscuredFloat and ObscuredBool have no ToString override in this stub, so printing one gives
	/// the struct's type name, whereas the toolkit's obscured types print their value.
	/// </summary>
	[Serializable]
	public struct ObscuredFloat
	{
		internal static int _cryptoKey;

		float _value;

		public static void SetNewCryptoKey(int newKey)
		{
			_cryptoKey = newKey;
		}

		public static implicit operator ObscuredFloat(float value)
		{
			return new ObscuredFloat { _value = value };
		}

		public static implicit operator float(ObscuredFloat value)
		{
			return value._value;
		}
	}

	[Serializable]
	public struct ObscuredBool
	{
		internal static long _cryptoKey;

		bool _value;

		public static void SetNewCryptoKey(long newKey)
		{
			_cryptoKey = newKey;
		}

		public static implicit operator ObscuredBool(bool value)
		{
			return new ObscuredBool { _value = value };
		}

		public static implicit operator bool(ObscuredBool value)
		{
			return value._value;
		}
	}

	/// <summary>
	/// The obscured types the game only sets a key for.
	/// </summary>
	public struct ObscuredLong { internal static long _cryptoKey; public static void SetNewCryptoKey(long newKey) { _cryptoKey = newKey; } }
	public struct ObscuredDouble { internal static long _cryptoKey; public static void SetNewCryptoKey(long newKey) { _cryptoKey = newKey; } }
	public struct ObscuredByte { internal static long _cryptoKey; public static void SetNewCryptoKey(long newKey) { _cryptoKey = newKey; } }
	public struct ObscuredChar { internal static char _cryptoKey; public static void SetNewCryptoKey(char newKey) { _cryptoKey = newKey; } }
	public struct ObscuredDecimal { internal static long _cryptoKey; public static void SetNewCryptoKey(long newKey) { _cryptoKey = newKey; } }
	public struct ObscuredQuaternion { internal static long _cryptoKey; public static void SetNewCryptoKey(long newKey) { _cryptoKey = newKey; } }
	public struct ObscuredSByte { internal static long _cryptoKey; public static void SetNewCryptoKey(long newKey) { _cryptoKey = newKey; } }
	public struct ObscuredShort { internal static long _cryptoKey; public static void SetNewCryptoKey(long newKey) { _cryptoKey = newKey; } }
	public struct ObscuredUInt { internal static long _cryptoKey; public static void SetNewCryptoKey(long newKey) { _cryptoKey = newKey; } }
	public struct ObscuredULong { internal static long _cryptoKey; public static void SetNewCryptoKey(long newKey) { _cryptoKey = newKey; } }
	public struct ObscuredUShort { internal static long _cryptoKey; public static void SetNewCryptoKey(long newKey) { _cryptoKey = newKey; } }
	public struct ObscuredVector2 { internal static long _cryptoKey; public static void SetNewCryptoKey(long newKey) { _cryptoKey = newKey; } }
	public struct ObscuredVector3 { internal static long _cryptoKey; public static void SetNewCryptoKey(long newKey) { _cryptoKey = newKey; } }
}
