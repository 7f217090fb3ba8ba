/*
 * Defines the protobuf-net message contracts for a PvP match result, a matchmaking entry, and
 * dragon, weapon, lottery, exchange, material and item records. Each class only holds properties
 * over private fields and has no logic of its own. protobuf-net reads the ProtoMember attributes
 * to map each property to a wire field number and an encoding. Every member is marked required, so
 * the serializer writes it even when it holds zero. Each class also keeps an extension object, so
 * fields it does not declare survive a read and are written back on the next write.
 */
namespace GameProto
{
	using System;
	using System.Collections.Generic;
	using ProtoBuf;
	using System.ComponentModel;

    /// <summary>
    /// The contract Name is the message name protobuf-net uses when it generates a schema. The wire
    /// carries only tag numbers, so renaming a property leaves stored or sent data readable, but
    /// changing a tag number does not. The Serializable attribute opens the class to .NET runtime
    /// serializers as well, separately from this protobuf mapping.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"PvpCompleteData")]
    [global::System.Serializable]
    public class PvpCompleteData : IExtensible
    {
        /// <summary>
        /// Backing fields start at zero, and because the member is required, a zero is still sent.
        /// A Result of 0 goes out as key byte 0x08 followed by value byte 0x00, two bytes where an
        /// optional field would send none.
        /// </summary>
        private uint _result;
        /// <summary>
        /// The key byte is the tag shifted left three bits, ORed with wire type 0 for a varint:
        /// (1&lt;&lt;3)|0 = 0x08. TwosComplement on a uint is a plain varint, so values 0 to 127
        /// take one byte and the largest uint takes five.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Result
        {
            get { return _result; }
            set { _result = value; }
        }
        private uint _roleId;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"roleId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint roleId
        {
            get { return _roleId; }
            set { _roleId = value; }
        }
        private uint _pvpMode;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"pvpMode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint pvpMode
        {
            get { return _pvpMode; }
            set { _pvpMode = value; }
        }
        private uint _costMode;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"costMode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint costMode
        {
            get { return _costMode; }
            set { _costMode = value; }
        }
        /// <summary>
        /// score is a signed int in plain TwosComplement varint form. A negative score is
        /// sign-extended to 64 bits and takes ten bytes on the wire; -1 becomes nine 0xFF bytes and
        /// a final 0x01. A score of 0 to 127 takes one byte.
        /// </summary>
        private int _score;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int score
        {
            get { return _score; }
            set { _score = value; }
        }
        private uint _pvpDistance;
        [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name=@"pvpDistance", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint pvpDistance
        {
            get { return _pvpDistance; }
            set { _pvpDistance = value; }
        }
        private uint _ninjaIndex;
        [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name=@"ninjaIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ninjaIndex
        {
            get { return _ninjaIndex; }
            set { _ninjaIndex = value; }
        }
        private uint _godDresses;
        [global::ProtoBuf.ProtoMember(8, IsRequired = true, Name=@"godDresses", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint godDresses
        {
            get { return _godDresses; }
            set { _godDresses = value; }
        }
        private uint _title;
        [global::ProtoBuf.ProtoMember(9, IsRequired = true, Name=@"title", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint title
        {
            get { return _title; }
            set { _title = value; }
        }
        /// <summary>
        /// For tag 10 the key byte is (10&lt;&lt;3)|0 = 80 = 0x50. Every tag in this file is 15 or
        /// below, so each key fits in one byte; a tag of 16 or more would need a two-byte key.
        /// </summary>
        private uint _reward;
        [global::ProtoBuf.ProtoMember(10, IsRequired = true, Name=@"reward", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint reward
        {
            get { return _reward; }
            set { _reward = value; }
        }
        /// <summary>
        /// pvpScore is unsigned and separate from the signed score at tag 5. The two travel as
        /// different fields and are read into different properties.
        /// </summary>
        private uint _pvpScore;
        [global::ProtoBuf.ProtoMember(11, IsRequired = true, Name=@"pvpScore", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint pvpScore
        {
            get { return _pvpScore; }
            set { _pvpScore = value; }
        }
        /// <summary>
        /// cupCount is signed like score, so a negative count takes ten bytes and a count of 0 to
        /// 127 takes one.
        /// </summary>
        private int _cupCount;
        [global::ProtoBuf.ProtoMember(12, IsRequired = true, Name=@"cupCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int cupCount
        {
            get { return _cupCount; }
            set { _cupCount = value; }
        }
        /// <summary>
        /// The extension object starts null and is created only when GetExtensionObject is called
        /// with createIfMissing set. protobuf-net keeps there any field whose tag this class does
        /// not declare, and replays those bytes when the object is serialized again. This lets a
        /// newer sender's extra fields pass through this contract unchanged.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// This is an explicit interface implementation, so it can be reached only through an
        /// IExtensible reference, not through a variable of the class type.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Tags are numbered per message. Several names shared with PvpCompleteData sit under other
    /// numbers here: pvpMode is 6 here against 3 there, and costMode is 5 against 4. Each message
    /// must therefore be read with its own contract, never with the other's.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"Pvp_Player_Matching_Data")]
    [global::System.Serializable]
    public class Pvp_Player_Matching_Data : IExtensible
    {
        private uint _roleId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"roleId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint roleId
        {
            get { return _roleId; }
            set { _roleId = value; }
        }
        /// <summary>
        /// roleName is raw bytes with DataFormat.Default, written length-prefixed with no text
        /// encoding by the contract; the sender and receiver pick the character encoding. A 20-byte
        /// name is sent as key 0x12 ((2&lt;&lt;3)|2), length 0x14, then the 20 bytes.
        /// </summary>
        private byte[] _roleName;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"roleName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public byte[] roleName
        {
            get { return _roleName; }
            set { _roleName = value; }
        }
        /// <summary>
        /// ninjaIndex, title and godDresses also appear in PvpCompleteData, but at tags 7, 9 and 8
        /// there and 3, 4 and 7 here.
        /// </summary>
        private uint _ninjaIndex;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"ninjaIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ninjaIndex
        {
            get { return _ninjaIndex; }
            set { _ninjaIndex = value; }
        }
        private uint _title;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"title", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint title
        {
            get { return _title; }
            set { _title = value; }
        }
        private uint _costMode;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"costMode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint costMode
        {
            get { return _costMode; }
            set { _costMode = value; }
        }
        private uint _pvpMode;
        [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name=@"pvpMode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint pvpMode
        {
            get { return _pvpMode; }
            set { _pvpMode = value; }
        }
        private uint _godDresses;
        [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name=@"godDresses", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint godDresses
        {
            get { return _godDresses; }
            set { _godDresses = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Both members are unsigned varints, so a record with both values at zero still costs four
    /// bytes: two keys and two zero values.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"ViewDragonInfoData")]
    [global::System.Serializable]
    public class ViewDragonInfoData : IExtensible
    {
        private uint _dragonIndex;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"DragonIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint DragonIndex
        {
            get { return _dragonIndex; }
            set { _dragonIndex = value; }
        }
        private uint _dragonLevel;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"DragonLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint DragonLevel
        {
            get { return _dragonLevel; }
            set { _dragonLevel = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::ProtoBuf.ProtoContract(Name=@"PlayerWeaponData")]
    [global::System.Serializable]
    public class PlayerWeaponData : IExtensible
    {
        /// <summary>
        /// weaponInstId is a 64-bit unsigned varint taking up to ten bytes. Each byte carries seven
        /// bits, so any id below 2^35 fits in five bytes and any id below 2^63 in nine.
        /// </summary>
        private ulong _weaponInstId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"weaponInstId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong weaponInstId
        {
            get { return _weaponInstId; }
            set { _weaponInstId = value; }
        }
        private uint _weaponId;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"weaponId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint weaponId
        {
            get { return _weaponId; }
            set { _weaponId = value; }
        }
        /// <summary>
        /// weaponLv and weaponId hold the same tags, 3 and 2, in PlayerWeaponData, MaterialData and
        /// WeaponStrengthenAck. The 64-bit instance id sits at tag 1 in all three, under different
        /// property names.
        /// </summary>
        private uint _weaponLv;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"weaponLv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint weaponLv
        {
            get { return _weaponLv; }
            set { _weaponLv = value; }
        }
        private uint _weaponExp;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"weaponExp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint weaponExp
        {
            get { return _weaponExp; }
            set { _weaponExp = value; }
        }
        /// <summary>
        /// equipRole is a required uint like the rest, so a zero is always sent and cannot be told
        /// apart on the wire from an explicit zero.
        /// </summary>
        private uint _equipRole;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"equipRole", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint equipRole
        {
            get { return _equipRole; }
            set { _equipRole = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::ProtoBuf.ProtoContract(Name=@"WeaponItemData")]
    [global::System.Serializable]
    public class WeaponItemData : IExtensible
    {
        /// <summary>
        /// The 64-bit InstId of this record comes last at tag 4, after the configuration id, level
        /// and Count at tags 1 to 3.
        /// </summary>
        private uint _cfgId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"cfgId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint cfgId
        {
            get { return _cfgId; }
            set { _cfgId = value; }
        }
        private uint _level;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint level
        {
            get { return _level; }
            set { _level = value; }
        }
        private uint _count;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"Count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Count
        {
            get { return _count; }
            set { _count = value; }
        }
        private ulong _instId;
        /// <summary>
        /// A zero InstId is written as key 0x20 ((4&lt;&lt;3)|0) and one 0x00 byte.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"InstId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong InstId
        {
            get { return _instId; }
            set { _instId = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::ProtoBuf.ProtoContract(Name=@"LotteryItemData")]
    [global::System.Serializable]
    public class LotteryItemData : IExtensible
    {
        /// <summary>
        /// itemId and itemCount are unsigned varints. A count of 128 already needs two bytes, 0x80
        /// 0x01, because each byte holds only seven value bits.
        /// </summary>
        private uint _itemId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"itemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint itemId
        {
            get { return _itemId; }
            set { _itemId = value; }
        }
        private uint _itemCount;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"itemCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint itemCount
        {
            get { return _itemCount; }
            set { _itemCount = value; }
        }
        private ulong _weaponInst;
        /// <summary>
        /// weaponInst is required, so a lottery entry with no weapon still carries key 0x18
        /// ((3&lt;&lt;3)|0) and a 0x00 value, two bytes per entry.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"weaponInst", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong weaponInst
        {
            get { return _weaponInst; }
            set { _weaponInst = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::ProtoBuf.ProtoContract(Name=@"ExchangeItemData")]
    [global::System.Serializable]
    public class ExchangeItemData : IExtensible
    {
        /// <summary>
        /// itemId and curCount are the only two fields, at tags 1 and 2. Any other field sent under
        /// this message name ends up in the extension object rather than a property.
        /// </summary>
        private uint _itemId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"itemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint itemId
        {
            get { return _itemId; }
            set { _itemId = value; }
        }
        private uint _curCount;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"curCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint curCount
        {
            get { return _curCount; }
            set { _curCount = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::ProtoBuf.ProtoContract(Name=@"MaterialData")]
    [global::System.Serializable]
    public class MaterialData : IExtensible
    {
        /// <summary>
        /// id is a 64-bit unsigned varint at tag 1, so its key byte is 0x08, and a value up to 127
        /// adds one byte.
        /// </summary>
        private ulong _id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong id
        {
            get { return _id; }
            set { _id = value; }
        }
        private uint _weaponId;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"weaponId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint weaponId
        {
            get { return _weaponId; }
            set { _weaponId = value; }
        }
        private uint _weaponLv;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"weaponLv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint weaponLv
        {
            get { return _weaponLv; }
            set { _weaponLv = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::ProtoBuf.ProtoContract(Name=@"WeaponStrengthenAck")]
    [global::System.Serializable]
    public class WeaponStrengthenAck : IExtensible
    {
        /// <summary>
        /// weaponInstId, weaponId and weaponLv match PlayerWeaponData tag for tag. exp at tag 4
        /// sits where PlayerWeaponData has weaponExp, so the two messages share their first four
        /// tag numbers and wire types.
        /// </summary>
        private ulong _weaponInstId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"weaponInstId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong weaponInstId
        {
            get { return _weaponInstId; }
            set { _weaponInstId = value; }
        }
        private uint _weaponId;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"weaponId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint weaponId
        {
            get { return _weaponId; }
            set { _weaponId = value; }
        }
        private uint _weaponLv;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"weaponLv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint weaponLv
        {
            get { return _weaponLv; }
            set { _weaponLv = value; }
        }
        private uint _exp;
        /// <summary>
        /// exp is unsigned, so it can never be negative on the wire. Its largest value, 4294967295,
        /// takes five bytes after the key 0x20.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"exp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint exp
        {
            get { return _exp; }
            set { _exp = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// The contract Name keeps the lowercase dt prefix exactly as the class name spells it, so a
    /// generated schema shows the message under that same name.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"dtGameItemData")]
    [global::System.Serializable]
    public class dtGameItemData : IExtensible
    {
        private uint _itemId;
        /// <summary>
        /// itemId and itemLv are required unsigned varints at tags 1 and 2. An item at level 0 is
        /// still written as key 0x10 ((2&lt;&lt;3)|0) and a 0x00 byte.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"itemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint itemId
        {
            get { return _itemId; }
            set { _itemId = value; }
        }
        private uint _itemLv;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"itemLv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint itemLv
        {
            get { return _itemLv; }
            set { _itemLv = value; }
        }
        /// <summary>
        /// As in the other contracts, this field stays null until something asks for the extension
        /// object with createIfMissing set, or a read meets a tag the class does not declare.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
