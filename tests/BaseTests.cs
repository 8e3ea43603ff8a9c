/*
 * Tests the module's strings, tag pool, flash-item vector and small helpers by reading and writing
 * raw memory at fixed byte offsets. A string is an int that points at its characters, with a
 * 16-byte header before them: the word at +8 holds the allocated length and the word at +12 holds
 * the reference count. Copies share one buffer until a write forks it. Item builds 48-byte flash
 * items from fresh CStrings, and the vector tests count how their references rise and fall.
 */
using System.Text;
using Xunit;

public unsafe class StringTests
{
    /// <summary>
    /// Reads the characters as a null-terminated ANSI string starting at the pointer.
    /// </summary>
    private static string Text(int str) => new string((sbyte*)str);

    /// <summary>
    /// The header starts 16 bytes before the text, so this reads the word at str - 4.
    /// </summary>
    private static int References(int str) => *(int*)(str - 16 + 12);

    /// <summary>
    /// This reads the word at str - 8.
    /// </summary>
    private static int Allocated(int str) => *(int*)(str - 16 + 8);

    [Fact]
    public void VALBEMEXString_IsBuiltFromACStringAndItsCopySharesTheData()
    {
        int str, copy;
        fixed (byte* text = Encoding.ASCII.GetBytes("firmware\0"))
        {
            // The bytes are pinned only inside fixed, so the string must be built there.
            Module.VALBEMEXString_Construct((VALBEMEXString*)&str, (sbyte*)text);
        }
        // The copy gets the same buffer pointer, not new text, so the count rises to 2.
        Module.VALBEMEXString_Construct((VALBEMEXString*)&copy, (VALBEMEXString*)&str);
        Assert.Equal("firmware", Text(copy));
        Assert.Equal(str, copy);
        Assert.Equal(2, References(str));
    }

    [Fact]
    public void CString_Construct_SharesTheSourceData()
    {
        int source = Module.CString_FromText("slave"), copy;
        Module.CString_Construct((ATL.CString*)&copy, (ATL.CSimpleString*)&source);
        Assert.Equal(source, copy);
        Assert.Equal(2, References(source));
    }

    [Fact]
    public void PrepareWrite_ForksASharedBufferSoTheOtherStringKeepsItsText()
    {
        int str = Module.CString_FromText("abc"), copy;
        Module.VALBEMEXString_Construct((VALBEMEXString*)&copy, (VALBEMEXString*)&str);
        // The buffer is shared, so it is forked before the write; afterwards each string holds one
        // reference to its own buffer.
        Module.CSimpleString_PrepareWrite((ATL.CSimpleString*)&copy, 3);
        *(byte*)copy = (byte)'x';
        Assert.Equal("abc", Text(str));
        Assert.Equal("xbc", Text(copy));
        Assert.Equal(1, References(str));
        Assert.Equal(1, References(copy));
    }

    [Fact]
    public void PrepareWrite_DoublesUpTo1024AndThenGrowsBy1024()
    {
        int small = Module.CString_FromText("abc"), large = Module.CString_FromText("abc");
        // "abc" asks for 600, which is more than it has, so it gets exactly 600.
        Module.CSimpleString_PrepareWrite((ATL.CSimpleString*)&small, 600);
        Assert.Equal(600, Allocated(small));
        // 601 is over 600 and below 1024, so the size doubles to 1200 and the text is kept.
        Module.CSimpleString_PrepareWrite((ATL.CSimpleString*)&small, 601);
        Assert.Equal(1200, Allocated(small));
        Assert.Equal("abc", Text(small));
        Module.CSimpleString_PrepareWrite((ATL.CSimpleString*)&large, 2000);
        // Past 1024 the size grows by a fixed 1024: 2000 + 1024 = 3024.
        Module.CSimpleString_PrepareWrite((ATL.CSimpleString*)&large, 2001);
        Assert.Equal(3024, Allocated(large));
        // A request below the current length keeps the buffer.
        int before = large;
        Module.CSimpleString_PrepareWrite((ATL.CSimpleString*)&large, 1);
        Assert.Equal(before, large);
    }

    [Fact]
    public void GetBufferForWrite_CopiesOnlyASharedBuffer()
    {
        int str = Module.CString_FromText("value"), copy;
        // An unshared buffer is handed back as it is.
        Assert.Equal((nint)str, (nint)Module.CSimpleString_GetBufferForWrite((ATL.CSimpleString*)&str));
        Module.VALBEMEXString_Construct((VALBEMEXString*)&copy, (VALBEMEXString*)&str);
        // A shared buffer is copied with its text, and the original drops back to one reference.
        sbyte* buffer = Module.CSimpleString_GetBufferForWrite((ATL.CSimpleString*)&copy);
        Assert.NotEqual((nint)str, (nint)buffer);
        Assert.Equal("value", new string(buffer));
        Assert.Equal(1, References(str));
    }

    [Fact]
    public void FindSubstring_FindsTheWholePattern()
    {
        fixed (byte* text = Encoding.ASCII.GetBytes("upload firmware\0"))
        fixed (byte* found = Encoding.ASCII.GetBytes("firm\0"))
        fixed (byte* partly = Encoding.ASCII.GetBytes("firmly\0"))
        fixed (byte* empty = new byte[1])
        {
            // "firm" starts at index 7 of "upload firmware". "firmly" only partly matches, so it
            // gives null. The empty pattern matches at the start.
            Assert.Equal((nint)(text + 7), (nint)Module.FindSubstring((sbyte*)text, (sbyte*)found));
            Assert.True(Module.FindSubstring((sbyte*)text, (sbyte*)partly) == null);
            Assert.Equal((nint)text, (nint)Module.FindSubstring((sbyte*)text, (sbyte*)empty));
        }
    }
}

public unsafe class BaseTests
{
    [Fact]
    public void TagPool_HandsOutTagsInSteps16AndSkipsZero()
    {
        // Resetting the static makes GetInstance build a new pool, so the tags start again from
        // 16.
        Module.tagPool = null;
        VALBEMEXTagPool* pool = Module.VALBEMEXTagPool_GetInstance();
        Assert.True(pool == Module.VALBEMEXTagPool_GetInstance());
        for (int tag = 16; tag <= 240; tag += 16)
        {
            Assert.Equal(tag, Module.VALBEMEXTagPool_NextTag(pool));
        }
        // Fifteen tags from 16 to 240 come out, and then 16 comes again, not 0.
        Assert.Equal(16, Module.VALBEMEXTagPool_NextTag(pool));
    }

    // A flash item: CStrings at 0, 8, 28, 32, 36, 40 and 44, plain values between them.
    private static LanreLixDlg.T_FLASHITEM* Item(string name)
    {
        // 48 bytes is one T_FLASHITEM. The byte at 4 and the int at 16 are plain values that a
        // copy must carry over.
        var item = (LanreLixDlg.T_FLASHITEM*)Module.@new(48u);
        foreach (int offset in new[] { 0, 8, 28, 32, 36, 40, 44 })
        {
            *(int*)((nint)item + offset) = Module.CString_FromText(name + offset);
        }
        *(byte*)((nint)item + 4) = 7;
        *(int*)((nint)item + 16) = 1000;
        return item;
    }

    private static string Name(LanreLixDlg.T_FLASHITEM* item, int offset) => new string((sbyte*)(*(int*)((nint)item + offset)));

    [Fact]
    public void FlashItemVector_CopiesItemsAndTidiesThem()
    {
        LanreLixDlg.T_FLASHITEM* a = Item("a"), b = Item("b");
        var vector = (std.vector*)Module.@new(16u);
        var first = (LanreLixDlg.T_FLASHITEM*)Module.@new(144u);
        // Two copies of a fill 96 bytes. Each copy adds a reference to a's strings, so a's string
        // at offset 0 reaches 3.
        LanreLixDlg.T_FLASHITEM* end = Module.FlashItemVector_UninitializedFill(vector, first, 2u, a);
        Assert.Equal((nint)first + 96, (nint)end);
        Assert.Equal("a44", Name(first, 44));
        Assert.Equal(1000, *(int*)((nint)first + 48 + 16));
        Assert.Equal(3, *(int*)(*(int*)a - 4));
        Module.FlashItemVector_UninitializedCopy(vector, b, (LanreLixDlg.T_FLASHITEM*)((nint)b + 48), end);
        Assert.Equal("b8", Name(first, 96 + 8));
        *(int*)((nint)vector + 4) = (int)first;
        *(int*)((nint)vector + 8) = (int)first + 144;
        Assert.Equal(3u, Module.FlashItemVector_Size(vector));

        // Items 0 and 1 move up one place into the range they overlap.
        Module.FlashItem_CopyBackward(first, (LanreLixDlg.T_FLASHITEM*)((nint)first + 96), (LanreLixDlg.T_FLASHITEM*)((nint)first + 144), default);
        Assert.Equal("a0", Name(first, 48));
        Assert.Equal("a0", Name(first, 96));
        Assert.Equal(7, *(byte*)((nint)first + 96 + 4));

        // After the backward copy, all three items point at a's offset-0 string.
        int references = *(int*)(*(int*)a - 4);
        Module.FlashItemVector_Tidy(vector);
        Assert.Equal(0u, Module.FlashItemVector_Size(vector));
        Assert.Equal(0, *(int*)((nint)vector + 12));
        // Each of the three items let go of its reference.
        Assert.Equal(references - 3, *(int*)(*(int*)a - 4));
    }

    [Fact]
    public void ComCriticalSection_Init_InitializesTheSection()
    {
        // Word 1 is set to 5 first, so the test shows that Init overwrote it.
        var section = (int*)Module.@new(24u);
        section[1] = 5;
        Assert.Equal(0, Module.ComCriticalSection_Init((ATL.CComCriticalSection*)section));
        Assert.Equal(-1, section[1]);
    }

    [Fact]
    public void LogicError_What_ReturnsTheMessageAt12()
    {
        var error = (std.logic_error*)Module.@new(28u);
        *(int*)((nint)error + 12) = Module.CString_FromText("bad address");
        Assert.Equal("bad address", new string(Module.LogicError_What(error)));
        // This check is not about logic_error: the interface version is 3.
        Assert.Equal(3u, Module.GetInterfaceVersion());
    }
}
