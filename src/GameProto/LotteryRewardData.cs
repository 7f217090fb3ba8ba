/*
 * Protobuf-net contract that wraps a repeated list of lottery items as field 1, with no other
 * fields.
 */
using System;
using System.Collections.Generic;
namespace GameProto
{
	[ProtoBuf.ProtoContract(Name="LotteryRewardData")]
	[Serializable]
	public class LotteryRewardData : ProtoBuf.IExtensible
	{
		/// <summary>
		/// Read-only and preallocated, so an empty message yields an empty list rather than null.
		/// </summary>
		private readonly List<LotteryItemData> _items = new List<LotteryItemData>();

		private ProtoBuf.IExtension extensionObject;

		[ProtoBuf.ProtoMember(1, Name="items", DataFormat=ProtoBuf.DataFormat.Default)]
		public List<LotteryItemData> items
		{
			get
			{
				return this._items;
			}
		}

		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return ProtoBuf.Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
