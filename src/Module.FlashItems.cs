/*
 * Implements the vector operations for flash items, 48-byte records each holding seven CString
 * fields at 0, 8 and 28 to 44 with bytes and ints between them. The vector keeps three pointers at
 * +4 (first), +8 (last) and +12 (end of storage). The copy, fill and copy-backward helpers
 * construct items into raw memory with FlashItem_CopyConstruct, and FlashItem_Destroy runs
 * FlashItem_Destruct over a range, so each constructed item must be destroyed once before its
 * memory is freed.
 */
using System;
using System.Runtime.CompilerServices;

internal unsafe partial class Module
{
    public static void FlashItemVector_Tidy(std.vector* p)
    {
        uint first = (uint)(*(int*)((nint)p + 4));
        if (first != 0u)
        {
            // All items are destroyed before the block is freed; the three pointers are then
            // zeroed so the vector reads as empty.
            FlashItem_Destroy((LanreLixDlg.T_FLASHITEM*)first, (LanreLixDlg.T_FLASHITEM*)(*(int*)((nint)p + 8)), (std.allocator*)p, default(std._Nonscalar_ptr_iterator_tag));
            delete((void*)(*(int*)((nint)p + 4)));
        }
        *(int*)((nint)p + 4) = 0;
        *(int*)((nint)p + 8) = 0;
        *(int*)((nint)p + 12) = 0;
    }

    public static uint FlashItemVector_Size(std.vector* p)
    {
        uint first = (uint)(*(int*)((nint)p + 4));
        if (first == 0u)
        {
            return 0u;
        }
        // Byte distance divided by the 48-byte item size: first + 144 as last gives 3 items.
        return (uint)((*(int*)((nint)p + 8) - (int)first) / 48);
    }

    public static void FlashItemVector_Destroy(std.vector* p, LanreLixDlg.T_FLASHITEM* _First, LanreLixDlg.T_FLASHITEM* _Last)
    {
        FlashItem_Destroy(_First, _Last, (std.allocator*)p, default(std._Nonscalar_ptr_iterator_tag));
    }

    public static LanreLixDlg.T_FLASHITEM* FlashItemVector_UninitializedFill(std.vector* p, LanreLixDlg.T_FLASHITEM* _Ptr, uint _Count, LanreLixDlg.T_FLASHITEM* _Val)
    {
        FlashItem_UninitializedFill(_Ptr, _Count, _Val, (std.allocator*)p, default(std._Nonscalar_ptr_iterator_tag));
        // Returns the position just past the filled range, _Ptr plus _Count × 48 bytes.
        return (LanreLixDlg.T_FLASHITEM*)((int)(_Count * 48u) + (nint)_Ptr);
    }

    public static LanreLixDlg.T_FLASHITEM* FlashItemVector_UninitializedCopy(std.vector* p, LanreLixDlg.T_FLASHITEM* _First, LanreLixDlg.T_FLASHITEM* _Last, LanreLixDlg.T_FLASHITEM* _Ptr)
    {
        return FlashItem_UninitializedCopy(_First, _Last, _Ptr, (std.allocator*)p, default(std._Nonscalar_ptr_iterator_tag));
    }

    /// <summary>
    /// Each CString field is copied by CString_Construct; the bytes and ints between them are plain
    /// copies. This must follow the 48-byte layout.
    /// </summary>
    [SpecialName]
    public static LanreLixDlg.T_FLASHITEM* FlashItem_CopyConstruct(LanreLixDlg.T_FLASHITEM* p, LanreLixDlg.T_FLASHITEM* source)
    {
        CString_Construct((ATL.CString*)p, (ATL.CString*)source);
        *(byte*)((nint)p + 4) = *(byte*)((nint)source + 4);
        CString_Construct((ATL.CString*)((nint)p + 8), (ATL.CString*)((nint)source + 8));
        *(byte*)((nint)p + 12) = *(byte*)((nint)source + 12);
        *(byte*)((nint)p + 13) = *(byte*)((nint)source + 13);
        *(byte*)((nint)p + 14) = *(byte*)((nint)source + 14);
        *(int*)((nint)p + 16) = *(int*)((nint)source + 16);
        *(int*)((nint)p + 20) = *(int*)((nint)source + 20);
        *(byte*)((nint)p + 24) = *(byte*)((nint)source + 24);
        *(byte*)((nint)p + 25) = *(byte*)((nint)source + 25);
        *(byte*)((nint)p + 26) = *(byte*)((nint)source + 26);
        CString_Construct((ATL.CString*)((nint)p + 28), (ATL.CString*)((nint)source + 28));
        CString_Construct((ATL.CString*)((nint)p + 32), (ATL.CString*)((nint)source + 32));
        CString_Construct((ATL.CString*)((nint)p + 36), (ATL.CString*)((nint)source + 36));
        CString_Construct((ATL.CString*)((nint)p + 40), (ATL.CString*)((nint)source + 40));
        CString_Construct((ATL.CString*)((nint)p + 44), (ATL.CString*)((nint)source + 44));
        return p;
    }

    public static LanreLixDlg.T_FLASHITEM* FlashItem_Copy(LanreLixDlg.T_FLASHITEM* _First, LanreLixDlg.T_FLASHITEM* _Last, LanreLixDlg.T_FLASHITEM* _Dest, std._Nonscalar_ptr_iterator_tag tag)
    {
        // Copy-constructs each item in order and returns the end of the destination range.
        while (_First != _Last)
        {
            FlashItem_CopyConstruct(_Dest, _First);
            _Dest = (LanreLixDlg.T_FLASHITEM*)((nint)_Dest + 48);
            _First = (LanreLixDlg.T_FLASHITEM*)((nint)_First + 48);
        }
        return _Dest;
    }

    public static void FlashItem_Destroy(LanreLixDlg.T_FLASHITEM* _First, LanreLixDlg.T_FLASHITEM* _Last, std.allocator* _Al, std._Nonscalar_ptr_iterator_tag tag)
    {
        while (_First != _Last)
        {
            FlashItem_Destruct(_First);
            _First = (LanreLixDlg.T_FLASHITEM*)((nint)_First + 48);
        }
    }

    public static LanreLixDlg.T_FLASHITEM* FlashItem_CopyBackward(LanreLixDlg.T_FLASHITEM* _First, LanreLixDlg.T_FLASHITEM* _Last, LanreLixDlg.T_FLASHITEM* _Dest, std._Nonscalar_ptr_iterator_tag tag)
    {
        // Walks from the end, so a destination that overlaps the source further to the right is
        // written after its source items are read.
        while (_Last != _First)
        {
            _Last = (LanreLixDlg.T_FLASHITEM*)((nint)_Last - 48);
            _Dest = (LanreLixDlg.T_FLASHITEM*)((nint)_Dest - 48);
            FlashItem_CopyConstruct(_Dest, _Last);
        }
        return _Dest;
    }

    /// <summary>
    /// Destroys the seven CString fields of one flash item, the last first.
    /// </summary>
    public static void FlashItem_Destruct(LanreLixDlg.T_FLASHITEM* p)
    {
        CString_Destruct((ATL.CString*)((nint)p + 44));
        CString_Destruct((ATL.CString*)((nint)p + 40));
        CString_Destruct((ATL.CString*)((nint)p + 36));
        CString_Destruct((ATL.CString*)((nint)p + 32));
        CString_Destruct((ATL.CString*)((nint)p + 28));
        CString_Destruct((ATL.CString*)((nint)p + 8));
        CString_Destruct((ATL.CString*)p);
    }

    public static void FlashItem_UninitializedFill(LanreLixDlg.T_FLASHITEM* _Ptr, uint _Count, LanreLixDlg.T_FLASHITEM* _Val, std.allocator* _Al, std._Nonscalar_ptr_iterator_tag tag)
    {
        // Each of the _Count slots gets its own copy of _Val; a count of 0 writes nothing.
        for (; _Count != 0u; _Count--)
        {
            FlashItem_CopyConstruct(_Ptr, _Val);
            _Ptr = (LanreLixDlg.T_FLASHITEM*)((nint)_Ptr + 48);
        }
    }

    public static LanreLixDlg.T_FLASHITEM* FlashItem_UninitializedCopy(LanreLixDlg.T_FLASHITEM* _First, LanreLixDlg.T_FLASHITEM* _Last, LanreLixDlg.T_FLASHITEM* _Dest, std.allocator* _Al, std._Nonscalar_ptr_iterator_tag tag)
    {
        return FlashItem_Copy(_First, _Last, _Dest, tag);
    }
}
