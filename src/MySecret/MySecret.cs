/*
 * Keeps an int and a bool stored combined with a per-instance random 32-bit mask built from four
 * random bytes. MyInt stores the value XORed with the mask, so a new instance reads 0. MyBool
 * stores the mask for true and mask + 1 for false.
 */
using System;

namespace MySecret
{
    public class MyInt
    {
        private int mSecretor;
        private int mValue;
        public int Value{get{return mValue^mSecretor;}set{mValue = value^mSecretor;}}
        public MyInt()
        {
            mSecretor = BitConverter.ToInt32(new byte[4]{(byte)UnityEngine.Random.Range(0,256),(byte)UnityEngine.Random.Range(0,256),(byte)UnityEngine.Random.Range(0,256),(byte)UnityEngine.Random.Range(0,256)},0);       
            mValue = mSecretor;
        }
    }

    public class MyBool
    {
        private int mSecretor;
        private int mValue;
        public bool Value{get{return mValue == mSecretor?true:false;}set{mValue = value?mSecretor:mSecretor+1;}}
        public MyBool()
        {
            mSecretor = BitConverter.ToInt32(new byte[4]{(byte)UnityEngine.Random.Range(0,256),(byte)UnityEngine.Random.Range(0,256),(byte)UnityEngine.Random.Range(0,256),(byte)UnityEngine.Random.Range(0,256)},0);       
        }
    }
    
}
