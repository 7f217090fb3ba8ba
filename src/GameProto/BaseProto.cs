/*
 * Defines protobuf-net message contracts that come in pairs: a class ending in Req carries a
 * caller's inputs, and the matching Ack carries a result or error code back. The classes hold no
 * logic. Each property only reads and writes its backing field, and protobuf-net serializes the
 * properties by the tag number in each ProtoMember attribute, not by property name. Every class
 * also implements IExtensible through a lazily created extension object, so fields with tags a
 * class does not declare are kept through a read and written out again on the next write. A Req
 * and its Ack share nothing at runtime; they are paired only by name.
 */
namespace GameProto
{
	using System;
	using System.Collections.Generic;
	using ProtoBuf;
	using System.ComponentModel;
	
	
    /// <summary>
    /// Holds one required result. Because IsRequired is set, protobuf-net writes it even when it is
    /// 0. With result = 0 the whole message is two bytes: key 0x08 (tag 1, varint wire type)
    /// followed by the value byte 0x00.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UpdateLogInfoAck")]
    public class UpdateLogInfoAck : global::ProtoBuf.IExtensible
    {
        private uint _result;
        /// <summary>
        /// The Name values in ProtoContract and ProtoMember only label the schema. The wire carries
        /// tag 1 alone, so renaming the C# property keeps existing data readable, but changing the
        /// tag number makes old and new peers misread each other.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint result
        {
            get { return _result; }
            set { _result = value; }
        }
        /// <summary>
        /// Starts out null. It is filled only when protobuf-net meets a tag this class does not
        /// declare, and the bytes it keeps are written back unchanged when the message is
        /// serialized again.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Hands off to Extensible.GetExtensionObject. With createIfMissing true it creates the
        /// store on first use; with false it returns the current field, which may still be null.
        /// The explicit interface form keeps this method off the class's public members.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Carries one required unsigned id as a varint. Each varint byte holds seven bits, so id = 300
    /// is written as key 0x08 followed by the two bytes 0xAC 0x02. Id = 5 needs one value byte.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SetLogActivationReq")]
    public class SetLogActivationReq : global::ProtoBuf.IExtensible
    {
        private uint _id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint id
        {
            get { return _id; }
            set { _id = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// From here on the classes name IExtensible, IExtension and Extensible through the using
    /// ProtoBuf directive. These resolve to the same types as the fully qualified names in the two
    /// classes above, so the serializer handles both forms the same way.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"SetLogActivationAck")]
    [global::System.Serializable]
    public class SetLogActivationAck : IExtensible
    {
        private uint _result;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint result
        {
            get { return _result; }
            set { _result = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Has the same wire layout as SetLogActivationReq: a lone required uint at tag 1. The bytes
    /// alone therefore cannot tell the two messages apart. The receiver must already know which
    /// type to deserialize, or it will read one as the other without any error.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"SetLogLoginReq")]
    [global::System.Serializable]
    public class SetLogLoginReq : IExtensible
    {
        private uint _id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint id
        {
            get { return _id; }
            set { _id = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Shares its layout with the other uint result acks here. A result of 0 is still sent, because
    /// IsRequired forces it onto the wire.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"SetLogLoginAck")]
    [global::System.Serializable]
    public class SetLogLoginAck : IExtensible
    {
        private uint _result;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint result
        {
            get { return _result; }
            set { _result = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// All four fields are required and are always written in tag order 1 to 4. With every value 0,
    /// the smallest message is 8 bytes: a one-byte key and a one-byte zero value per field. Larger
    /// values grow only their own value bytes.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"SetLogLogoutReq")]
    [global::System.Serializable]
    public class SetLogLogoutReq : IExtensible
    {
        private uint _id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint id
        {
            get { return _id; }
            set { _id = value; }
        }

        private uint _scene;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"scene", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint scene
        {
            get { return _scene; }
            set { _scene = value; }
        }

        private uint _lastOperation;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"lastOperation", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint lastOperation
        {
            get { return _lastOperation; }
            set { _lastOperation = value; }
        }

        /// <summary>
        /// moneySum is an unsigned 32-bit value, so it cannot be negative, and its size on the wire
        /// grows with its value. 127 fits in one byte, 128 needs two, and 4294967295 needs five.
        /// Any sum above uint.MaxValue must be handled before it is assigned here.
        /// </summary>
        private uint _moneySum;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"moneySum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint moneySum
        {
            get { return _moneySum; }
            set { _moneySum = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Its result field mirrors SetLogLoginAck exactly: a required uint at tag 1, written even when
    /// it is 0.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"SetLogLogoutAck")]
    [global::System.Serializable]
    public class SetLogLogoutAck : IExtensible
    {
        private uint _result;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint result
        {
            get { return _result; }
            set { _result = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Pairs a numeric snType at tag 1 with a raw byte identifier at tag 2. Both are required, so
    /// the serializer writes them on every send.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"CheckAccountReq")]
    [global::System.Serializable]
    public class CheckAccountReq : IExtensible
    {
        private uint _snType;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"snType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint snType
        {
            get { return _snType; }
            set { _snType = value; }
        }

        /// <summary>
        /// Sent length-delimited: key 0x12 (tag 2, wire type 2), then the length as a varint, then
        /// the raw bytes. A 5-byte array therefore costs 7 bytes on the wire. The setter stores the
        /// caller's array reference, so changing that array after assigning it changes what is
        /// serialized.
        /// </summary>
        private byte[] _snId;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"snId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public byte[] snId
        {
            get { return _snId; }
            set { _snId = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Unlike the uint results above, result here is a signed int. With TwosComplement a negative
    /// value is sign-extended to 64 bits before varint encoding. So -1 takes ten value bytes, while
    /// 1 takes one.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"CheckAccountAck")]
    [global::System.Serializable]
    public class CheckAccountAck : IExtensible
    {
        private int _result;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int result
        {
            get { return _result; }
            set { _result = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// The tag numbers differ from CheckAccountReq even though two field names match. Here
    /// guestAccount is tag 1, snType is tag 2 and snId is tag 3, so bytes written by one class
    /// cannot be read back as the other.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"SwitchAccountReq")]
    [global::System.Serializable]
    public class SwitchAccountReq : IExtensible
    {
        private byte[] _guestAccount;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"guestAccount", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public byte[] guestAccount
        {
            get { return _guestAccount; }
            set { _guestAccount = value; }
        }

        private uint _snType;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"snType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint snType
        {
            get { return _snType; }
            set { _snType = value; }
        }

        private byte[] _snId;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"snId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public byte[] snId
        {
            get { return _snId; }
            set { _snId = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Has a signed result like CheckAccountAck, with the same ten-byte cost for negative values.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"SwitchAccountAck")]
    [global::System.Serializable]
    public class SwitchAccountAck : IExtensible
    {
        private int _result;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int result
        {
            get { return _result; }
            set { _result = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Declares no fields, so it serializes to zero bytes unless extension data is being carried.
    /// The message's meaning comes entirely from its type.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"CheckMaintainStatusReq")]
    [global::System.Serializable]
    public class CheckMaintainStatusReq : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Returns a list of byte arrays and nothing else. An empty list is valid and produces an empty
    /// message.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"CheckMaintainStatusAck")]
    [global::System.Serializable]
    public class CheckMaintainStatusAck : IExtensible
    {
        /// <summary>
        /// The list is created with the object and is read-only, with no setter. When protobuf-net
        /// deserializes into this instance it adds items to this same list. Reading into an object
        /// that already holds entries therefore appends to them rather than replacing them.
        /// </summary>
        private readonly List<byte[]> _maintainMsgs = new List<global::System.Byte[]>();
        /// <summary>
        /// A repeated field that is not marked required. Each element is written as its own tag-1
        /// record: key 0x0A, a length, then the bytes. Two messages of 3 and 4 bytes take 5 + 6 =
        /// 11 bytes, and an empty list writes nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"maintainMsgs", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<byte[]> maintainMsgs
        {
            get { return _maintainMsgs; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// All three uints are required and are always written, including zeros. The receiver gets id,
    /// activationId and code at tags 1, 2 and 3.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"GetActivationRewardReq")]
    [global::System.Serializable]
    public class GetActivationRewardReq : IExtensible
    {
        private uint _id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint id
        {
            get { return _id; }
            set { _id = value; }
        }

        private uint _activationId;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"activationId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint activationId
        {
            get { return _activationId; }
            set { _activationId = value; }
        }

        private uint _code;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint code
        {
            get { return _code; }
            set { _code = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Only errCode, a signed int, is required. The other 21 members are optional uints, so a reply
    /// that carries just an error can be as short as errCode alone.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"GetActivationRewardAck")]
    [global::System.Serializable]
    public class GetActivationRewardAck : IExtensible
    {
        private int _errCode;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"errCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int errCode
        {
            get { return _errCode; }
            set { _errCode = value; }
        }

        /// <summary>
        /// Optional members start at 0 and carry DefaultValue(0). protobuf-net skips a member on
        /// write when it holds 0 and leaves it at 0 when it is absent on read. A receiver therefore
        /// cannot tell a zero that was sent from a field that was left out.
        /// </summary>
        private uint _jade = default(uint);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"jade", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint jade
        {
            get { return _jade; }
            set { _jade = value; }
        }

        /// <summary>
        /// Each member without a suffix is followed, at the next tag, by a same-named member ending
        /// in 1. They are separate fields, and nothing in this class ties their values together or
        /// checks one against the other.
        /// </summary>
        private uint _jade1 = default(uint);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"jade1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint jade1
        {
            get { return _jade1; }
            set { _jade1 = value; }
        }

        private uint _coin = default(uint);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"coin", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint coin
        {
            get { return _coin; }
            set { _coin = value; }
        }

        private uint _coin1 = default(uint);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"coin1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint coin1
        {
            get { return _coin1; }
            set { _coin1 = value; }
        }

        private uint _wind = default(uint);
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"wind", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint wind
        {
            get { return _wind; }
            set { _wind = value; }
        }

        private uint _wind1 = default(uint);
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"wind1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint wind1
        {
            get { return _wind1; }
            set { _wind1 = value; }
        }

        private uint _fire = default(uint);
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"fire", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint fire
        {
            get { return _fire; }
            set { _fire = value; }
        }

        private uint _fire1 = default(uint);
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"fire1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint fire1
        {
            get { return _fire1; }
            set { _fire1 = value; }
        }

        private uint _thunder = default(uint);
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"thunder", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint thunder
        {
            get { return _thunder; }
            set { _thunder = value; }
        }

        private uint _thunder1 = default(uint);
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"thunder1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint thunder1
        {
            get { return _thunder1; }
            set { _thunder1 = value; }
        }

        private uint _paper = default(uint);
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"paper", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint paper
        {
            get { return _paper; }
            set { _paper = value; }
        }

        private uint _paper1 = default(uint);
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"paper1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint paper1
        {
            get { return _paper1; }
            set { _paper1 = value; }
        }

        private uint _openRush = default(uint);
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"openRush", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint openRush
        {
            get { return _openRush; }
            set { _openRush = value; }
        }

        private uint _openRush1 = default(uint);
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"openRush1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint openRush1
        {
            get { return _openRush1; }
            set { _openRush1 = value; }
        }

        private uint _hammer = default(uint);
        /// <summary>
        /// From tag 16 on, the field key (tag &lt;&lt; 3 with wire type 0) is 128 or more and needs
        /// two varint bytes. For hammer at tag 16 the key is 128, written as 0x80 0x01. Each field
        /// here and after it costs one extra byte whenever it is non-zero.
        /// </summary>
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"hammer", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint hammer
        {
            get { return _hammer; }
            set { _hammer = value; }
        }

        private uint _hammer1 = default(uint);
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"hammer1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint hammer1
        {
            get { return _hammer1; }
            set { _hammer1 = value; }
        }

        private uint _feather = default(uint);
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"feather", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint feather
        {
            get { return _feather; }
            set { _feather = value; }
        }

        private uint _feather1 = default(uint);
        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"feather1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint feather1
        {
            get { return _feather1; }
            set { _feather1 = value; }
        }

        private uint _fame = default(uint);
        [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"fame", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint fame
        {
            get { return _fame; }
            set { _fame = value; }
        }

        private uint _fame1 = default(uint);
        [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"fame1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint fame1
        {
            get { return _fame1; }
            set { _fame1 = value; }
        }

        /// <summary>
        /// title is the last member, at tag 22, and has no suffixed partner. Its key is 22 &lt;&lt;
        /// 3 = 176, encoded as 0xB0 0x01.
        /// </summary>
        private uint _title = default(uint);
        [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name=@"title", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint title
        {
            get { return _title; }
            set { _title = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Both fields are required uints. newStatus accepts any 32-bit unsigned value, and this class
    /// does not check it against a set of allowed states.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"SetRejectEnergyStatusReq")]
    [global::System.Serializable]
    public class SetRejectEnergyStatusReq : IExtensible
    {
        private uint _id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint id
        {
            get { return _id; }
            set { _id = value; }
        }

        private uint _newStatus;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"newStatus", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint newStatus
        {
            get { return _newStatus; }
            set { _newStatus = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Has the same uint result layout as the other acks, so a result of 0 is always present on the
    /// wire.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"SetRejectEnergyStatusAck")]
    [global::System.Serializable]
    public class SetRejectEnergyStatusAck : IExtensible
    {
        private uint _result;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint result
        {
            get { return _result; }
            set { _result = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Holds only the id at tag 1, using the same single-field layout as the other id requests.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"GetLoginRecordReq")]
    [global::System.Serializable]
    public class GetLoginRecordReq : IExtensible
    {
        private uint _id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint id
        {
            get { return _id; }
            set { _id = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// errCode is the only required field. Every other member is optional, defaults to 0, and is
    /// omitted from the wire when it is 0.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"GetLoginRecordAck")]
    [global::System.Serializable]
    public class GetLoginRecordAck : IExtensible
    {
        private int _errCode;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"errCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int errCode
        {
            get { return _errCode; }
            set { _errCode = value; }
        }

        private uint _lastRewardDate = default(uint);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"lastRewardDate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint lastRewardDate
        {
            get { return _lastRewardDate; }
            set { _lastRewardDate = value; }
        }

        private uint _lastRewardCount = default(uint);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"lastRewardCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint lastRewardCount
        {
            get { return _lastRewardCount; }
            set { _lastRewardCount = value; }
        }

        private uint _stage = default(uint);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"stage", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint stage
        {
            get { return _stage; }
            set { _stage = value; }
        }

        /// <summary>
        /// time is a 64-bit unsigned value encoded as a varint. It takes from 1 up to 10 value
        /// bytes depending on its size, and it is skipped entirely when it is 0.
        /// </summary>
        private ulong _time = default(ulong);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(ulong))]
        public ulong time
        {
            get { return _time; }
            set { _time = value; }
        }

        /// <summary>
        /// From tag 6 on, the members come in type and amount pairs at consecutive tags (6 and 7, 8
        /// and 9, and so on). Each member is still independently optional, so one half of a pair
        /// can arrive while the other stays 0.
        /// </summary>
        private uint _type1 = default(uint);
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"type1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint type1
        {
            get { return _type1; }
            set { _type1 = value; }
        }

        private uint _amount1 = default(uint);
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"amount1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint amount1
        {
            get { return _amount1; }
            set { _amount1 = value; }
        }

        private uint _type2 = default(uint);
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"type2", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint type2
        {
            get { return _type2; }
            set { _type2 = value; }
        }

        private uint _amount2 = default(uint);
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"amount2", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint amount2
        {
            get { return _amount2; }
            set { _amount2 = value; }
        }

        private uint _type3 = default(uint);
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"type3", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint type3
        {
            get { return _type3; }
            set { _type3 = value; }
        }

        private uint _amount3 = default(uint);
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"amount3", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint amount3
        {
            get { return _amount3; }
            set { _amount3 = value; }
        }

        private uint _type4 = default(uint);
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"type4", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint type4
        {
            get { return _type4; }
            set { _type4 = value; }
        }

        private uint _amount4 = default(uint);
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"amount4", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint amount4
        {
            get { return _amount4; }
            set { _amount4 = value; }
        }

        private uint _type5 = default(uint);
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"type5", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint type5
        {
            get { return _type5; }
            set { _type5 = value; }
        }

        /// <summary>
        /// Tag 15 is named amount, with no number. In tag order it follows type5 the same way
        /// amount4 follows type4, so code that walks the pairs by name has to use this exact
        /// property name.
        /// </summary>
        private uint _amount = default(uint);
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"amount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint amount
        {
            get { return _amount; }
            set { _amount = value; }
        }

        private uint _type6 = default(uint);
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"type6", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint type6
        {
            get { return _type6; }
            set { _type6 = value; }
        }

        /// <summary>
        /// Like every member from tag 16 on, amount6 uses a two-byte field key when it is written.
        /// </summary>
        private uint _amount6 = default(uint);
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"amount6", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint amount6
        {
            get { return _amount6; }
            set { _amount6 = value; }
        }

        private uint _type7 = default(uint);
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"type7", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint type7
        {
            get { return _type7; }
            set { _type7 = value; }
        }

        /// <summary>
        /// amount7, at tag 19, is the last member of the reply. Fields added after it need new,
        /// unused tag numbers so that peers using the current layout keep reading these tags
        /// correctly.
        /// </summary>
        private uint _amount7 = default(uint);
        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"amount7", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint amount7
        {
            get { return _amount7; }
            set { _amount7 = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Carries a single required id at tag 1. Its bytes are identical to those of GetLoginRecordReq
    /// for the same id, so only the expected type tells the two messages apart.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"TakeLoginRewardReq")]
    [global::System.Serializable]
    public class TakeLoginRewardReq : IExtensible
    {
        private uint _id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint id
        {
            get { return _id; }
            set { _id = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
