/*
 * Protobuf-net contract for a reply that pairs a required integer error code (field 1) with a
 * repeated list of exchange items (field 2).
 */
using System;
using System.Collections.Generic;
namespace GameProto
{
	[ProtoBuf.ProtoContract(Name="GetRandomExchangeItemsAck")]
	[Serializable]
	public class GetRandomExchangeItemsAck : ProtoBuf.IExtensible
	{
		/// <summary>
		/// Created once and never replaced; with no setter, deserialization adds items into this
		/// same list.
		/// </summary>
		private readonly List<ExchangeItemData> _items = new List<ExchangeItemData>();

		private int _errCode;

		private ProtoBuf.IExtension extensionObject;

		[ProtoBuf.ProtoMember(1, IsRequired=true, Name="errCode", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
		public int errCode
		{
			get
			{
				return this._errCode;
			}
			set
			{
				this._errCode = value;
			}
		}

		[ProtoBuf.ProtoMember(2, Name="items", DataFormat=ProtoBuf.DataFormat.Default)]
		public List<ExchangeItemData> items
		{
			get
			{
				return this._items;
			}
		}

		/// <summary>
		/// Lazily keeps fields outside the contract so they survive a round trip.
		/// </summary>
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return ProtoBuf.Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
