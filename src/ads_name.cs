/*
 * Holds an ads_name as two 32-bit integers in a fixed buffer, with unsafe members to copy, clear,
 * test for both halves zero and index the halves.
 */
using System;

namespace MelleRia.Cad.PlugIn
{
    internal partial struct ads_name
    {
        private unsafe fixed int buffer[2];
        unsafe private int* item { get { fixed (int* p = buffer) return p; } }

        unsafe public void copyFrom(ads_name src)
        {
            *item = *(src.item);
            item[1] = src.item[1];
        }
        unsafe public void Clear()
        {
            *item = 0;
            item[1] = 0;
        }
        unsafe public bool isNull
        {
            get
            {
                return *item == 0 && item[1] == 0;
            }
        }
        unsafe public int this[int i]
        {
            get
            {
                // The offset is i times 4 bytes, the size of an int, so 0 and 1 address the two
                // entries; the index is not range-checked.
                return *(int*)((IntPtr)item + i * 4);
            }
            set
            {
                *(int*)((IntPtr)item + i * 4) = value;
            }
        }
    }
}
