namespace DataFormat
{
    // Byte 0 of a reply, written by DataFormatter.BeginWrite and Table.Pack and read back by
    // DataFormatter.BeginRead and Table.CreateTable.
    public enum DataSignal : byte
    {
        Normal = 0,
        BadRequest = 1
    }
}
