/*
 * Reads and writes a binary message inside a caller-owned byte array. Byte 0 is a signal, bytes
 * 1-2 a 16-bit function id and byte 3 a field-name flag. Bytes 4-6 and 7-9 hold big-endian 24-bit
 * field and record counts, and length-prefixed string blocks follow from offset 10. Reading goes
 * BeginRead, optionally SkipFields, then ReadBlock per block; EndRead gives the bytes consumed.
 * Writing goes BeginWrite, AddField or SetField, AddRecord per cell, then EndWrite, which pads the
 * last record and patches the counts. Both directions share one cursor, mIndex, and one bound,
 * mLength.
 */
namespace DataFormat
{
    using System;
    using UnityEngine;
    
    public class DataFormatter
    {
        
        /// <summary>
        /// Shared buffer that every read and write works on in place.
        /// </summary>
        private byte[] mBuffer;
        
        /// <summary>
        /// Scratch space for decoding, sized to half the buffer length, which is enough chars for
        /// any block that fits in the buffer.
        /// </summary>
        private char[] mCharBuffer;
        
        private int mMaxLength;
        
        /// <summary>
        /// Bytes per char in a block, fixed at 2 because blocks hold raw UTF-16 code units.
        /// </summary>
        private int mCharSize;
        
        /// <summary>
        /// Cursor for the next byte to read or write; every helper advances it.
        /// </summary>
        private int mIndex;
        
        /// <summary>
        /// Upper bound for the cursor: the message length while reading, the whole buffer while
        /// writing, and the packed length after EndWrite.
        /// </summary>
        private int mLength;
        
        private bool mHasFieldName;
        
        private DataSignal mSignal;
        
        private int mFuncId;
        
        private int mFieldCount;
        
        private int mRecordCount;
        
        /// <summary>
        /// Number of AddRecord calls since BeginWrite; EndWrite turns it into a record count by
        /// dividing by mFieldCount.
        /// </summary>
        private int mBlockCount;
        
        /// <summary>
        /// _length is the usable size of _buffer, and reads and writes stay within it. Example: a
        /// 1024-byte limit gives a 512-char scratch buffer.
        /// </summary>
        public DataFormatter(byte[] _buffer, int _length)
        {
            this.mBuffer = _buffer;
            this.mMaxLength = _length;
            this.mCharSize = 2;
            this.mCharBuffer = new char[(_length / this.mCharSize)];
        }
        
        public bool HasFieldName
        {
            get
            {
                return this.mHasFieldName;
            }
        }
        
        public DataSignal Signal
        {
            get
            {
                return this.mSignal;
            }
        }
        
        public int FuncId
        {
            get
            {
                return this.mFuncId;
            }
        }
        
        public int FieldCount
        {
            get
            {
                return this.mFieldCount;
            }
        }
        
        public int RecordCount
        {
            get
            {
                return this.mRecordCount;
            }
        }
        
        public bool BeginRead(int _length)
        {
            // 10 is the fixed header size, so anything shorter cannot hold both counts.
            if (((_length > this.mMaxLength) 
                        || (_length < 10)))
            {
                return false;
            }
            this.mLength = _length;
            this.mSignal = ((DataSignal)(this.mBuffer[0]));
            // Big-endian: bytes 0x01 and 0x2C give 1*256 + 44 = 300.
            this.mFuncId = ((this.mBuffer[1] * 256) 
                        + this.mBuffer[2]);
            this.mHasFieldName = (this.mBuffer[3] != 0);
            // The counts start after the 4 fixed bytes, and the two reads leave the cursor at 10,
            // the first block.
            this.mIndex = 4;
            if (!this.ReadAsInt(ref this.mFieldCount))
            {
                return false;
            }
            if (!this.ReadAsInt(ref this.mRecordCount))
            {
                return false;
            }
            return ((this.mFieldCount >= 0) 
                        && (this.mRecordCount >= 0));
        }
        
        /// <summary>
        /// Returns the position just past the last byte consumed.
        /// </summary>
        public int EndRead()
        {
            return this.mIndex;
        }
        
        /// <summary>
        /// Moves the cursor to the first record block. With field names present, it skips each name
        /// block by reading its 3-byte length and jumping that many bytes, so it must follow a
        /// successful BeginRead.
        /// </summary>
        public bool SkipFields()
        {
            if (!this.mHasFieldName)
            {
                this.mIndex = 10;
            }
            else
            {
                this.mIndex = 10;
                int num = 0;
                int i = 0;
                for (; (i < this.mFieldCount); i = (i + 1))
                {
                    if (this.ReadAsInt(ref num))
                    {
                        this.mIndex = (this.mIndex + num);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Decodes the next block. It returns empty both for a zero-length block and for a
        /// truncated or malformed one, so the two cases cannot be told apart here.
        /// </summary>
        public string ReadBlock()
        {
            return this.ReadAsString();
        }
        
        /// <summary>
        /// Writes the 4 fixed bytes and zero placeholders for both counts, leaving the cursor at
        /// 10. _funcId is split into a high byte and a low byte, so only 0-65535 round-trips.
        /// </summary>
        public bool BeginWrite(DataSignal _signal, int _funcId, bool _hasFieldName)
        {
            if ((this.mMaxLength < 10))
            {
                return false;
            }
            this.mBuffer[0] = ((byte)(_signal));
            this.mBuffer[1] = ((byte)((_funcId / 256)));
            this.mBuffer[2] = ((byte)((_funcId % 256)));
            this.mBuffer[3] = ((byte)(((!_hasFieldName ? 0 : 1))));
            this.mHasFieldName = _hasFieldName;
            this.mIndex = 4;
            // While writing, the whole buffer is the limit for the bound checks.
            this.mLength = this.mMaxLength;
            if (this.WriteAsInt(0))
            {
                this.mFieldCount = 0;
            }
            else
            {
                return false;
            }
            if (this.WriteAsInt(0))
            {
                this.mRecordCount = 0;
            }
            else
            {
                return false;
            }
            this.mBlockCount = 0;
            return true;
        }
        
        /// <summary>
        /// Returns the total message length, or 0 if the padding did not fit.
        /// </summary>
        public int EndWrite()
        {
            if ((this.mFieldCount < 0))
            {
                return 0;
            }
            // Cells left over in an unfinished last record. Example: 3 fields and 7 cells give 7 %
            // 3 = 1, so the record count becomes 7 / 3 + 1 = 3 and 3 - 1 = 2 empty blocks complete
            // the record.
            int num = ((this.mFieldCount == 0) ? 0 : (this.mBlockCount % this.mFieldCount));
            if ((num <= 0))
            {
                this.mRecordCount = ((this.mFieldCount == 0) ? 0 : (this.mBlockCount / this.mFieldCount));
            }
            else
            {
                this.mRecordCount = ((this.mBlockCount / this.mFieldCount) + 1);
                int i = 0;
                for (; (i < (this.mFieldCount - num)); i = (i + 1))
                {
                    if (!this.WriteAsInt(0))
                    {
                        return 0;
                    }
                }
            }
            // Saves the end position, jumps back to offset 4 to overwrite the placeholder counts,
            // then returns the cursor to the end.
            this.mLength = this.mIndex;
            this.mIndex = 4;
            this.WriteAsInt(this.mFieldCount);
            this.WriteAsInt(this.mRecordCount);
            this.mIndex = this.mLength;
            return this.mLength;
        }
        
        /// <summary>
        /// Sets the field count for messages without names; only positive counts are accepted.
        /// </summary>
        public bool SetField(int _fieldCount)
        {
            if (!this.mHasFieldName)
            {
                if ((_fieldCount > 0))
                {
                    this.mFieldCount = _fieldCount;
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Writes one name block and counts it as a field. Names must come before any AddRecord so
        /// that they sit right after the header, where SkipFields expects them.
        /// </summary>
        public bool AddField(string _field)
        {
            if (this.mHasFieldName)
            {
                if (this.WriteAsString(_field))
                {
                    this.mFieldCount = (this.mFieldCount + 1);
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Each call writes one cell, not a whole record; EndWrite groups the cells by mFieldCount.
        /// </summary>
        public bool AddRecord(string _record)
        {
            if (this.WriteAsString(_record))
            {
                this.mBlockCount = (this.mBlockCount + 1);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Reads a 24-bit big-endian value (0 to 16777215) and advances 3 bytes. If fewer than 3
        /// bytes remain, it fails without moving the cursor.
        /// </summary>
        private bool ReadAsInt(ref int _length)
        {
            if (((this.mIndex + 3) > this.mLength))
            {
                return false;
            }
            _length = (((this.mBuffer[this.mIndex] * 65536) 
                        + (this.mBuffer[(this.mIndex + 1)] * 256)) 
                        + this.mBuffer[(this.mIndex + 2)]);
            this.mIndex = (this.mIndex + 3);
            return true;
        }
        
        private bool WriteAsInt(int _input)
        {
            if (((this.mIndex + 3) > this.mLength))
            {
                return false;
            }
            // Advances first, then fills the three bytes from the low end. Example: 300 becomes
            // 0x00, 0x01, 0x2C.
            this.mIndex = (this.mIndex + 3);
            this.mBuffer[(this.mIndex - 1)] = ((byte)((_input % 256)));
            _input = (_input / 256);
            this.mBuffer[(this.mIndex - 2)] = ((byte)((_input % 256)));
            _input = (_input / 256);
            this.mBuffer[(this.mIndex - 3)] = ((byte)(_input));
            return true;
        }
        
        private string ReadAsString()
        {
            int num = 0;
            // The length prefix is consumed even when its payload does not fit, so after that
            // failure the cursor sits just past the prefix.
            if ((!this.ReadAsInt(ref num) 
                        || ((this.mIndex + num) > this.mLength)))
            {
                return string.Empty;
            }
            if ((num <= 0))
            {
                return string.Empty;
            }
            try
            {
                Buffer.BlockCopy(this.mBuffer, this.mIndex, this.mCharBuffer, 0, num);
            }
            catch
            {
                return string.Empty;
            }
            this.mIndex = (this.mIndex + num);
            // With an odd byte count, the extra byte is copied but only whole chars go into the
            // string.
            return new string(this.mCharBuffer, 0, (num / this.mCharSize));
        }
        
        private bool WriteAsString(string _str)
        {
            // Null and empty strings are written as a zero length with no payload.
            if (string.IsNullOrEmpty(_str))
            {
                return this.WriteAsInt(0);
            }
            int num = (_str.Length * this.mCharSize);
            // Room for both the 3-byte prefix and the payload is checked before anything is
            // written. Example: "Hi" needs 3 + 4 bytes.
            if ((((this.mIndex + num) + 3) > this.mLength) 
                        || !this.WriteAsInt(num))
            {
                return false;
            }
            this.mIndex = (this.mIndex + num);
            try
            {
                // Copies the chars' raw bytes, in the machine's in-memory order, into the space
                // just reserved.
                Buffer.BlockCopy(_str.ToCharArray(), 0, this.mBuffer, (this.mIndex - num), num);
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
