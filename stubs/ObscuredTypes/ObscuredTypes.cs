// Working replacement for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): int and string values
// kept XOR-encrypted in memory under a key.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		static int cryptoKey = 0x6C3A5E1;
		int currentKey;
		int hiddenValue;

		ObscuredInt(int value) { currentKey = cryptoKey; hiddenValue = value ^ currentKey; }

		public static int Encrypt(int value) { return value ^ cryptoKey; }
		public static int Decrypt(int value) { return value ^ cryptoKey; }

		int Plain { get { return hiddenValue ^ currentKey; } }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.Plain; }
		public static ObscuredInt operator ++(ObscuredInt a) { return new ObscuredInt(a.Plain + 1); }
		public static ObscuredInt operator --(ObscuredInt a) { return new ObscuredInt(a.Plain - 1); }

		public override string ToString() { return Plain.ToString(); }
		public string ToString(string format) { return Plain.ToString(format); }
		public override bool Equals(object obj) { return obj is ObscuredInt && ((ObscuredInt)obj).Plain == Plain; }
		public override int GetHashCode() { return Plain.GetHashCode(); }
	}

	public struct ObscuredString
	{
		static string cryptoKey = "4441";
		string currentKey;
		char[] hiddenValue;

		ObscuredString(string value)
		{
			currentKey = cryptoKey;
			hiddenValue = value == null ? null : Xor(value.ToCharArray(), currentKey);
		}

		static char[] Xor(char[] chars, string key)
		{
			char[] r = new char[chars.Length];
			for (int i = 0; i < chars.Length; i++) r[i] = (char)(chars[i] ^ key[i % key.Length]);
			return r;
		}

		/// <summary>
		/// A null string reads back as an empty string here, because this ObscuredString is a
		/// struct. The toolkit's ObscuredString is a class, and a null assigned to it reads back as
		/// null.
		/// </summary>
		string Plain { get { return hiddenValue == null ? "" : new string(Xor(hiddenValue, currentKey)); } }

		public static implicit operator ObscuredString(string value) { return new ObscuredString(value); }
		public static implicit operator string(ObscuredString value) { return value.Plain; }

		public override string ToString() { return Plain; }
		public override bool Equals(object obj) { return obj is ObscuredString && ((ObscuredString)obj).Plain == Plain; }
		public override int GetHashCode() { return Plain.GetHashCode(); }
	}
}
