/*
 * Holds a decoded table in memory (signal, function id, optional field names and a list of
 * string-array rows) and converts it to and from the byte layout DataFormatter uses. CreateTable
 * parses a 10-byte header followed by 3-byte-length-prefixed UTF-16 blocks: names first, then the
 * rows cell by cell. Pack builds the same layout with an extra 3-byte total-length prefix in
 * front, so a packed array must lose its first 3 bytes before CreateTable can read it. Rows are
 * held by reference and must have exactly FieldCount entries to be added.
 */
namespace DataFormat
{
    using System.Collections.Generic;
    using System;
    using UnityEngine;
    
    public class Table
    {
        
        private int mFuncId;
        
        private bool mHasFieldName;
        
        private int mFieldCount;
        
        /// <summary>
        /// Field names. InitTable allocates them only when names are on and there is at least one
        /// field; otherwise this is null.
        /// </summary>
        private string[] mField;
        
        /// <summary>
        /// Rows in insertion order; each row is the caller's array itself.
        /// </summary>
        private List<string[]> mValue;
        
        private DataSignal mSignal = DataSignal.Normal;
        
        public Table()
        {
            this.mValue = new List<string[]>();
        }
        
        public DataSignal Signal
        {
            get
            {
                return this.mSignal;
            }
            set
            {
                this.mSignal = value;
            }
        }
        
        public int FuncId
        {
            get
            {
                return this.mFuncId;
            }
            set
            {
                this.mFuncId = value;
            }
        }
        
        public bool HasFieldName
        {
            get
            {
                return this.mHasFieldName;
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
                return this.mValue.Count;
            }
        }
        
        public string[] Field
        {
            get
            {
                return this.mField;
            }
        }
        
        /// <summary>
        /// Returns the live list, so changes made through it skip AddRecord's length check.
        /// </summary>
        public List<string[]> Value
        {
            get
            {
                return this.mValue;
            }
        }
        
        /// <summary>
        /// Sets the header values and turns names off with zero fields, returning the same table
        /// for chaining. Existing rows and the name array are left as they were.
        /// </summary>
        public Table QuickSet(DataSignal _signal, int _funcId)
        {
            this.mSignal = _signal;
            this.mFuncId = _funcId;
            this.mHasFieldName = false;
            this.mFieldCount = 0;
            return this;
        }
        
        /// <summary>
        /// Rejects negative counts. A count of 0 forces names off, and every call empties the row
        /// list, so InitTable must come before SetFieldName and AddRecord.
        /// </summary>
        public bool InitTable(int _fieldCount, bool _hasFieldName)
        {
            if ((_fieldCount < 0))
            {
                return false;
            }
            this.mFieldCount = _fieldCount;
            if ((_fieldCount == 0))
            {
                _hasFieldName = false;
            }
            this.mHasFieldName = _hasFieldName;
            this.mValue.Clear();
            if ((_hasFieldName && (_fieldCount > 0)))
            {
                this.mField = new string[_fieldCount];
            }
            else
            {
                this.mField = null;
            }
            return true;
        }
        
        /// <summary>
        /// Builds one line per row in the form "index : v1 v2 ". Example: row 0 holding "a","b"
        /// gives "0 : a b " plus a newline.
        /// </summary>
        public override string ToString()
        {
            string text = string.Empty;
            if ((this.mValue != null))
            {
                int i = 0;
                for (; (i < this.mValue.Count); i = (i + 1))
                {
                    text = (text + (i + " : "));
                    int j = 0;
                    for (; (j < this.mFieldCount); j = (j + 1))
                    {
                        text = (text + (this.mValue[i][j] + " "));
                    }
                    text = (text + "\n");
                }
            }
            return text;
        }
        
        /// <summary>
        /// Succeeds only when names are on and the index lies in 0..FieldCount-1.
        /// </summary>
        public bool SetFieldName(int _idx, string _fieldName)
        {
            if ((this.mHasFieldName && ((_idx >= 0) 
                        && (_idx < this.mFieldCount))))
            {
                this.mField[_idx] = _fieldName;
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Accepts only non-null rows whose length equals FieldCount, which keeps the per-field
        /// indexing in ToString and Pack in range.
        /// </summary>
        public bool AddRecord(string[] _record)
        {
            if (((_record == null) 
                        || (_record.Length != this.mFieldCount)))
            {
                return false;
            }
            this.mValue.Add(_record);
            return true;
        }
        
        /// <summary>
        /// Returns null for null input or input shorter than the header. Otherwise it returns a
        /// table, which may hold fewer rows than the header declares if the data ends early or a
        /// block is malformed.
        /// </summary>
        public static Table CreateTable(byte[] _bytes)
        {
            if (((_bytes == null) 
                        || (_bytes.Length < 10)))
            {
                return null;
            }
            // Same big-endian 24-bit reads as DataFormatter: bytes 4-6 hold the field count and
            // bytes 7-9 the record count.
            int fieldCount = (((_bytes[4] * 65536) 
                            + (_bytes[5] * 256)) 
                            + _bytes[6]);
            bool hasFieldName = (_bytes[3] != 0);
            int num = (((_bytes[7] * 65536) 
                        + (_bytes[8] * 256)) 
                        + _bytes[9]);
            // Every declared field needs at least a 3-byte prefix, so a field count above (length
            // - 10) / 3 cannot fit and is rejected before arrays are sized from it. Example: 40
            // bytes allow at most 10 fields.
            if (((hasFieldName || (num > 0)) 
                        && (fieldCount > ((_bytes.Length - 10) / 3))))
            {
                return null;
            }
            Table table = new Table();
            table.Signal = ((DataSignal)(_bytes[0]));
            table.FuncId = ((_bytes[1] * 256) 
                        + _bytes[2]);
            table.InitTable(fieldCount, hasFieldName);
            if ((table.FieldCount > 0))
            {
                // num2 is bytes per char, num3 the read offset (starting after the header), num4
                // the current block length and num5 the input end.
                int num2 = 2;
                int num3 = 10;
                int num4 = 0;
                int num5 = _bytes.Length;
                if (table.HasFieldName)
                {
                    int j = 0;
                    for (; (j < table.FieldCount); j = (j + 1))
                    {
                        // Too few bytes remain for another prefix, so it stops and returns what
                        // was parsed.
                        if (((num3 + 3) > num5))
                        {
                            return table;
                        }
                        num4 = (((_bytes[num3] * 65536) 
                                    + (_bytes[(num3 + 1)] * 256)) 
                                    + _bytes[(num3 + 2)]);
                        num3 = (num3 + 3);
                        // A block length of 1 cannot hold a char and ends parsing; a length of 0
                        // is an empty name.
                        if ((num4 < num2))
                        {
                            if ((num4 == 0))
                            {
                                table.SetFieldName(j, string.Empty);
                            }
                            else
                            {
                                return table;
                            }
                        }
                        else
                        {
                            // An odd length copies only whole chars but still skips the full
                            // length. BlockCopy throws if the block runs past the input, and that
                            // ends parsing.
                            char[] dst = new char[(num4 / num2)];
                            try
                            {
                                Buffer.BlockCopy(_bytes, num3, dst, 0, ((num4 / num2) * num2));
                            }
                            catch
                            {
                                return table;
                            }
                            num3 = (num3 + num4);
                            table.SetFieldName(j, new string(dst, 0, (num4 / num2)));
                        }
                    }
                }
                int i = 0;
                for (; (i < num); i = (i + 1))
                {
                    // A row is added only after all its cells parse, so a cut-off row is dropped
                    // instead of being stored half filled.
                    string[] array = new string[table.FieldCount];
                    int k = 0;
                    for (; (k < table.FieldCount); k = (k + 1))
                    {
                        if (((num3 + 3) > num5))
                        {
                            return table;
                        }
                        num4 = (((_bytes[num3] * 65536) 
                                    + (_bytes[(num3 + 1)] * 256)) 
                                    + _bytes[(num3 + 2)]);
                        num3 = (num3 + 3);
                        if ((num4 < num2))
                        {
                            if ((num4 == 0))
                            {
                                array[k] = string.Empty;
                            }
                            else
                            {
                                return table;
                            }
                        }
                        else
                        {
                            char[] dst = new char[(num4 / num2)];
                            try
                            {
                                Buffer.BlockCopy(_bytes, num3, dst, 0, ((num4 / num2) * num2));
                            }
                            catch
                            {
                                return table;
                            }
                            num3 = (num3 + num4);
                            array[k] = new string(dst, 0, (num4 / num2));
                        }
                    }
                    table.AddRecord(array);
                }
            }
            return table;
        }
        
        /// <summary>
        /// Serialises the table; returns null if a string copy fails.
        /// </summary>
        public byte[] Pack()
        {
            if ((this.mFieldCount < 0))
            {
                return null;
            }
            // num counts the rows packed, num2 the total bytes of all blocks, num3 one block's
            // payload length and num4 the bytes per char. list collects the encoded blocks in
            // output order.
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            int num4 = 2;
            byte[] array = null;
            List<byte[]> list = new List<byte[]>();
            if ((this.mFieldCount > 0))
            {
                int i = 0;
                if (this.mHasFieldName)
                {
                    for (; (i < this.mFieldCount); i = (i + 1))
                    {
                        // A null or empty string becomes a bare 3-byte zero prefix.
                        if (string.IsNullOrEmpty(this.Field[i]))
                        {
                            array = new byte[3];
                            num2 = (num2 + 3);
                        }
                        else
                        {
                            // The payload is 2 bytes per char, preceded by its length in 3
                            // big-endian bytes. Example: "id" gives 00 00 04 followed by 4 bytes.
                            num3 = (this.Field[i].Length * num4);
                            array = new byte[(3 + num3)];
                            num2 = (num2 + (3 + num3));
                            try
                            {
                                Buffer.BlockCopy(this.Field[i].ToCharArray(), 0, array, 3, num3);
                            }
                            catch
                            {
                                return null;
                            }
                            array[2] = ((byte)((num3 % 256)));
                            num3 = (num3 / 256);
                            array[1] = ((byte)((num3 % 256)));
                            num3 = (num3 / 256);
                            array[0] = ((byte)(num3));
                        }
                        list.Add(array);
                    }
                }
                int j = 0;
                for (; (j < this.mValue.Count); j = (j + 1))
                {
                    string[] array2 = this.mValue[j];
                    // Null rows and rows of the wrong length are left out. num counts only the
                    // rows written, so the header's record count matches the blocks.
                    if (((array2 != null) 
                                && (array2.Length == this.mFieldCount)))
                    {
                        num = (num + 1);
                        int k = 0;
                        for (; (k < this.mFieldCount); k = (k + 1))
                        {
                            if (string.IsNullOrEmpty(array2[k]))
                            {
                                array = new byte[3];
                                num2 = (num2 + 3);
                            }
                            else
                            {
                                num3 = (array2[k].Length * num4);
                                array = new byte[(3 + num3)];
                                num2 = (num2 + (3 + num3));
                                try
                                {
                                    Buffer.BlockCopy(array2[k].ToCharArray(), 0, array, 3, num3);
                                }
                                catch
                                {
                                    return null;
                                }
                                array[2] = ((byte)((num3 % 256)));
                                num3 = (num3 / 256);
                                array[1] = ((byte)((num3 % 256)));
                                num3 = (num3 / 256);
                                array[0] = ((byte)(num3));
                            }
                            list.Add(array);
                        }
                    }
                }
            }
            // 3 bytes for the total length, 10 for the DataFormatter header, then all the blocks.
            array = new byte[(13 + num2)];
            int index = 13;
            int num6 = 0;
            for (; (num6 < list.Count); num6 = (num6 + 1))
            {
                byte[] array3 = list[num6];
                if (((array3 != null) 
                            && ((array3.Length + index) <= (13 + num2))))
                {
                    try
                    {
                        Buffer.BlockCopy(array3, 0, array, index, array3.Length);
                    }
                    catch
                    {
                        return null;
                    }
                    index = (index + array3.Length);
                }
            }
            // The leading length covers the 10-byte header plus the blocks, not itself. Example:
            // one name "id" and one row {"7"} give 7 + 5 = 12 block bytes, a prefix of 22 (00 00
            // 16) and a 25-byte array.
            num2 = (num2 + 10);
            array[2] = ((byte)((num2 % 256)));
            num2 = (num2 / 256);
            array[1] = ((byte)((num2 % 256)));
            num2 = (num2 / 256);
            array[0] = ((byte)(num2));
            // Bytes 3-12 repeat the DataFormatter header shifted by 3: signal, function id, name
            // flag, field count and record count.
            array[3] = ((byte)(this.mSignal));
            array[4] = ((byte)((this.mFuncId / 256)));
            array[5] = ((byte)((this.mFuncId % 256)));
            array[6] = ((byte)((!this.mHasFieldName ? 0 : 1)));
            num3 = this.mFieldCount;
            array[9] = ((byte)((num3 % 256)));
            num3 = (num3 / 256);
            array[8] = ((byte)((num3 % 256)));
            num3 = (num3 / 256);
            array[7] = ((byte)(num3));
            array[12] = ((byte)((num % 256)));
            num = (num / 256);
            array[11] = ((byte)((num % 256)));
            num = (num / 256);
            array[10] = ((byte)(num));
            return array;
        }
    }
}
