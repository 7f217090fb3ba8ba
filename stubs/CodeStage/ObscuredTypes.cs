// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredInt/ObscuredULong: the value is kept XOR-ed
// with a per-value random key, so it is not stored in plain form.
namespace CodeStage.AntiCheat.ObscuredTypes {
	public struct ObscuredInt {
		static readonly System.Random rng = new System.Random();
		readonly int key, hidden;

		ObscuredInt(int value) {
			key = rng.Next();
			hidden = value ^ key;
		}

		int Value { get { return hidden ^ key; } }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.Value; }
		public static ObscuredInt operator ++(ObscuredInt value) { return new ObscuredInt(value.Value + 1); }
		public override string ToString() { return Value.ToString(); }
	}

	public struct ObscuredULong {
		static readonly System.Random rng = new System.Random();
		readonly ulong key, hidden;

		ObscuredULong(ulong value) {
			key = (ulong)rng.NextInt64();
			hidden = value ^ key;
		}

		ulong Value { get { return hidden ^ key; } }

		public static implicit operator ObscuredULong(ulong value) { return new ObscuredULong(value); }
		public static implicit operator ulong(ObscuredULong value) { return value.Value; }
		public override string ToString() { return Value.ToString(); }
	}
}
