/*
 * Declares the native entry points the program calls and implements the small runtime pieces built
 * on them: reference-counted string buffers, a one-byte tag counter singleton, the mapping of
 * HRESULTs to exceptions, a multibyte substring search and the construction of the Profibus
 * transmissions. Objects live in raw memory from @new and are read and written at fixed byte
 * offsets, so each offset used here must match the layout that the native side and the other
 * partial files use. String data is a 16-byte header in front of the characters.
 * CStringData_AddRef, CSimpleString_Fork, CSimpleString_Reallocate and CSimpleString_PrepareWrite
 * keep that header's length, capacity and reference count consistent. Code that constructs into
 * fresh memory follows one pattern: a null block from @new yields null, and a constructor that
 * throws has its block deleted before the exception goes on.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module
{
    /// <summary>
    /// Creates the thread object in caller-supplied storage and returns that same pointer; pair it
    /// with VALBEMEXThread_Destruct on the same storage.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern VALBEMEXThread* VALBEMEXThread_Construct(VALBEMEXThread* thread, sbyte* name);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void VALBEMEXThread_Destruct(VALBEMEXThread* thread);

    /// <summary>
    /// Atomically stores value at target and returns the value that was there before, so a caller
    /// can tell whether it was the one that changed it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int InterlockedExchange(int* target, int value);

    /// <summary>
    /// Returns the system's ANSI code page, the usual codePage argument for MultiByteToWideChar and
    /// WideCharToMultiByte when converting the A-suffixed strings used throughout.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint GetACP();

    /// <summary>
    /// With length 0 it writes nothing and returns the buffer size needed, terminator included; a
    /// return of 0 means failure.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GetLocaleInfoA(uint locale, uint lcType, sbyte* data, int length);

    /// <summary>
    /// The locale of the calling thread, the value to pass as locale to GetLocaleInfoA.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint GetThreadLocale();

    /// <summary>
    /// The caller must set the structure's size field before the call, or it fails and returns 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GetVersionExA(_OSVERSIONINFOA* versionInfo);

    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void delete(void* memory);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void DeleteArray(void* memory);

    /// <summary>
    /// A multiByteLength of -1 means a null-terminated input whose terminator is counted; a
    /// wideCharLength of 0 makes it return the number of wide characters needed without writing
    /// any.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int MultiByteToWideChar(uint codePage, uint flags, sbyte* multiByteStr, int multiByteLength, char* wideCharStr, int wideCharLength);

    /// <summary>
    /// ThrowHResult's path for any HRESULT other than E_OUTOFMEMORY.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void AfxThrowOleException(int sc);

    /// <summary>
    /// ThrowHResult's path for E_OUTOFMEMORY, and so also the end of ThrowOutOfMemory.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void AfxThrowMemoryException();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint SizeofResource(HINSTANCE__* module, HRSRC__* resource);

    /// <summary>
    /// Turns the handle from LoadResource into a pointer to the resource bytes; SizeofResource
    /// gives their count.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void* LockResource(void* resourceData);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void* LoadResource(HINSTANCE__* module, HRSRC__* resource);

    /// <summary>
    /// First step of the resource chain: the HRSRC it returns feeds LoadResource and
    /// SizeofResource, and null means the name and type were not found in that module.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern HRSRC__* FindResourceA(HINSTANCE__* module, sbyte* name, sbyte* type);

    /// <summary>
    /// The type comes before the name here, the reverse of FindResourceA; language picks among
    /// resources that share both.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern HRSRC__* FindResourceExA(HINSTANCE__* module, sbyte* type, sbyte* name, ushort language);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern HINSTANCE__* AtlBaseModule_GetHInstanceAt(ATL.CAtlBaseModule* module, int index);

    /// <summary>
    /// Returns the incremented value; CStringData_AddRef applies it to the reference count at +12
    /// of a string's data header.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int InterlockedIncrement(int* addend);

    /// <summary>
    /// Returns the decremented value; CSimpleString_Fork frees the old data block when this drops
    /// to 0 or below.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int InterlockedDecrement(int* addend);

    /// <summary>
    /// Returns null on success and the same pointer on failure.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void* LocalFree(void* memory);

    /// <summary>
    /// Counterpart of GdipAlloc; GdiplusDelete forwards here.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void GdipFree(void* ptr);

    /// <summary>
    /// Returns null when the GDI+ heap cannot supply size bytes.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void* GdipAlloc(uint size);

    /// <summary>
    /// Bound through the entry point CString_Assign_Text; source must be null-terminated, which is
    /// why LanreLixDlg_RunSettingsRound writes a 0 after the record bytes before assigning them.
    /// </summary>
    [DllImport("stubs", EntryPoint = "CString_Assign_Text")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern ATL.CString* CString_Assign(ATL.CString* str, sbyte* source);

    /// <summary>
    /// Makes an empty CString; CWnd_GetWindowTextString builds one this way before GetWindowText
    /// fills it.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern ATL.CString* CString_Construct(ATL.CString* str);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern CException* CException_Construct(CException* exception);

    /// <summary>
    /// The shown callers release each CString they built with CString_FromText or
    /// CWnd_GetWindowTextString through this once they are done with it.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CString_Destruct(ATL.CString* str);

    /// <summary>
    /// The GDI+ flat calls return a Status in which 0 means Ok; after disposal the image pointer
    /// must not be used again.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GdipDisposeImage(Gdiplus.GpImage* image);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GdipGetImageWidth(Gdiplus.GpImage* image, uint* width);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GdipGetImageHeight(Gdiplus.GpImage* image, uint* height);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GdipGetImagePixelFormat(Gdiplus.GpImage* image, int* format);

    /// <summary>
    /// filename is a wide, null-terminated path; *bitmap is set only when the call returns Ok.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GdipCreateBitmapFromFile(char* filename, Gdiplus.GpBitmap** bitmap);

    /// <summary>
    /// Same as GdipCreateBitmapFromFile but applies the colour correction embedded in the file.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GdipCreateBitmapFromFileICM(char* filename, Gdiplus.GpBitmap** bitmap);

    /// <summary>
    /// A null rect locks the whole bitmap; each successful lock must be followed by
    /// GdipBitmapUnlockBits with the same BitmapData.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GdipBitmapLockBits(Gdiplus.GpBitmap* bitmap, Gdiplus.Rect* rect, uint flags, int format, Gdiplus.BitmapData* lockedData);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GdipBitmapUnlockBits(Gdiplus.GpBitmap* bitmap, Gdiplus.BitmapData* lockedData);

    /// <summary>
    /// The colour comes back as a 32-bit ARGB value.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GdipBitmapGetPixel(Gdiplus.GpBitmap* bitmap, int x, int y, uint* color);

    /// <summary>
    /// The allocator behind every object built in this code; the singleton getters and the
    /// transmission factory test its result for null before constructing into it.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void* @new(uint size);

    /// <summary>
    /// FirmwareUpload_WaitForEvent returns this result unchanged, and in FirmwareUpload_IsReachable
    /// the event it waits on is the one VALBEMEXEvent_Set signals after a matching record.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool VALBEMEXEvent_Wait(VALBEMEXEvent* evt, uint timeout);

    /// <summary>
    /// Yields the character pointer that the loggers and FirmwareUpload_WriteRecord read from.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern sbyte* CSimpleString_GetString(ATL.CSimpleString* str);

    /// <summary>
    /// The shown code has two loggers that call it: FirmwareUpload's at offset 92 and the TCP
    /// transmission's at offset 20.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void VALBEMEXLogger_Log(VALBEMEXLogger* logger, sbyte* text);

    /// <summary>
    /// Sends a message obtained by GetMessageA or PeekMessageA to its window procedure.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int DispatchMessageA(tagMSG* msg);

    /// <summary>
    /// Blocks until a message arrives; it returns 0 for WM_QUIT and -1 on error, so a loop that
    /// only tests for nonzero treats an error as a message.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GetMessageA(tagMSG* msg, HWND__* hWnd, uint filterMin, uint filterMax);

    /// <summary>
    /// Unlike GetMessageA it returns at once; removeMsg 1 (PM_REMOVE) takes the message off the
    /// queue.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int PeekMessageA(tagMSG* msg, HWND__* hWnd, uint filterMin, uint filterMax, uint removeMsg);

    /// <summary>
    /// Bound through the entry point CString_Construct_Copy; FlashItem_CopyConstruct uses it for
    /// each of a flash item's seven CString fields.
    /// </summary>
    [DllImport("stubs", EntryPoint = "CString_Construct_Copy")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern ATL.CString* CString_Construct(ATL.CString* str, ATL.CString* source);

    /// <summary>
    /// Character count without the terminator; LanreLixDlg_RunSettingsRound sends exactly that many
    /// bytes as the record.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CSimpleString_GetLength(ATL.CSimpleString* str);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int StringLength(sbyte* str);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CSimpleString_Concatenate(ATL.CSimpleString* str, sbyte* first, int firstLength, sbyte* second, int secondLength);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern ATL.IAtlStringMgr* CSimpleString_GetManager(ATL.CSimpleString* str);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern ATL.CString* CString_Construct(ATL.CString* str, ATL.IAtlStringMgr* manager);

    /// <summary>
    /// The dialogs send control messages through it: 1024 TBM_GETPOS, 1029 TBM_SETPOS, 323
    /// CB_ADDSTRING, 327 CB_GETCURSEL and 334 CB_SETCURSEL; lParam is an int, so string pointers
    /// travel through it as 32-bit values.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int SendMessageA(HWND__* hWnd, uint Msg, uint wParam, int lParam);

    /// <summary>
    /// Returns less than, equal to or greater than zero, comparing case-sensitively by the user's
    /// locale.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int lstrcmpA(sbyte* string1, sbyte* string2);

    /// <summary>
    /// A multiByteLength of 0 returns the buffer size needed; usedDefaultChar, when not null,
    /// reports whether any character could not be mapped.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int WideCharToMultiByte(uint codePage, uint flags, char* wideCharStr, int wideCharLength, sbyte* multiByteStr, int multiByteLength, sbyte* defaultChar, int* usedDefaultChar);

    /// <summary>
    /// Writes at most 1024 bytes into output and returns the count written without the terminator.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int wvsprintfA(sbyte* output, sbyte* format, sbyte* arguments);

    /// <summary>
    /// CString_Construct with a CSimpleString source forwards here.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern ATL.CSimpleString* CSimpleString_Construct(ATL.CSimpleString* str, ATL.CSimpleString* source);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void Exception_Destruct(exception* exception);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void StdString_Destruct(std.basic_string* str);

    /// <summary>
    /// LogicError_What returns this for the string member at offset 12 of a logic_error.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern sbyte* StdString_CStr(std.basic_string* str);

    /// <summary>
    /// Handles overlapping ranges; CSimpleString_Fork and CSimpleString_Reallocate copy string
    /// blocks with it, and the protocol dialog copies its six address bytes.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void* memmove(void* destination, void* source, uint count);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern std.basic_string* StdString_Construct(std.basic_string* str, std.basic_string* source);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern exception* Exception_Construct(exception* exception, exception* source);

    /// <summary>
    /// Byte count up to the terminator.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint strlen(sbyte* str);

    /// <summary>
    /// On success token identifies the session for the later shutdown; a return of 0 means Ok.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GdiplusStartup(uint* token, Gdiplus.GdiplusStartupInput* input, Gdiplus.GdiplusStartupOutput* output);

    /// <summary>
    /// Bound through the entry point CString_Construct_Text; CString_FromText and
    /// VALBEMEXString_Construct build from null-terminated text with it.
    /// </summary>
    [DllImport("stubs", EntryPoint = "CString_Construct_Text")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern ATL.CString* CString_Construct(ATL.CString* str, sbyte* source);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern SWFFCReceiveTelegramFactory* ReceiveTelegramFactory_Construct(SWFFCReceiveTelegramFactory* factory);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void VALBEMEXLogger_LogLine(VALBEMEXLogger* logger, sbyte* text);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void ReceiveTelegramFactory_Destruct(SWFFCReceiveTelegramFactory* factory);

    /// <summary>
    /// FirmwareUpload_IsReachable signals the uploader's event at offset 12 through this when the
    /// record read back matches the expected FC2 address.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void VALBEMEXEvent_Set(VALBEMEXEvent* evt);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern FCReceiveTelegram* FCReceiveTelegram_Construct(FCReceiveTelegram* telegram, byte* data, uint length);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern ATL.CString* CString_Assign(ATL.CString* str, ATL.CString* source);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CSimpleString_ReleaseBuffer(ATL.CSimpleString* str, int newLength);

    /// <summary>
    /// Returns a writable buffer of at least minBufferLength characters;
    /// CSimpleString_ReleaseBuffer must follow to fix the new length.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern sbyte* CSimpleString_GetBuffer(ATL.CSimpleString* str, int minBufferLength);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void FCReceiveTelegram_Destruct(FCReceiveTelegram* telegram);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void __CxxUnregisterExceptionObject(void* storage, int rethrow);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int __CxxRegisterExceptionObject(void* exceptionPointers, void* storage);

    /// <summary>
    /// alertable 0 means the sleep is not ended early by APCs; the gateway's polling loops wait in
    /// 10 ms steps with it.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint SleepEx(uint milliseconds, int alertable);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int __CxxQueryExceptionSize();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int __CxxDetectRethrow(void* exceptionPointers);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjustments, void* buffer);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void* NewArray(uint size);

    /// <summary>
    /// Counts bytes up to the terminator; FindSubstring uses it for the needle's length.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int lstrlenA(sbyte* str);

    /// <summary>
    /// The clone is a separate image that needs its own GdipDisposeImage.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GdipCloneImage(Gdiplus.GpImage* image, Gdiplus.GpImage** clone);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern FCSendTelegram* FCSendTelegram_Construct(FCSendTelegram* telegram, byte address, byte service, byte functionCode, byte control, byte* data, uint length);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void FCSendTelegram_Destruct(FCSendTelegram* telegram);

    /// <summary>
    /// Raises a C++ exception object described by throwInfo; control does not come back to the
    /// caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern byte FCReceiveTelegram_GetFunctionCode(FCReceiveTelegram* telegram);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void SendTelegramFactory_Destruct(SWFFCSendTelegramFactory* factory);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern FCSendTelegram* SendTelegramFactory_Create(SWFFCSendTelegramFactory* factory, byte address, byte service, byte functionCode, byte* data, uint length, ushort value1, ushort value2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern byte CalculateChecksum(byte* data, uint length);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern SWFFCSendTelegramFactory* SendTelegramFactory_Construct(SWFFCSendTelegramFactory* factory);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int FileTimeToSystemTime(_FILETIME* fileTime, _SYSTEMTIME* systemTime);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int SystemTimeToFileTime(_SYSTEMTIME* systemTime, _FILETIME* fileTime);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint GetTimeZoneInformation(_TIME_ZONE_INFORMATION* timeZoneInformation);

    /// <summary>
    /// Fills systemTime with the current time in UTC, not local time.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void GetSystemTime(_SYSTEMTIME* systemTime);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern FCSendTelegram* SendTelegramFactory_Create(SWFFCSendTelegramFactory* factory, byte address, byte service, byte functionCode, byte* data, uint length, ushort value);

    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CFile_Close(CFile* file);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CFile_Abort(CFile* file);

    /// <summary>
    /// Returns the bytes actually read, fewer than count at the end of the file; the upload dialog
    /// passes that count on as the block length.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint CFile_Read(CFile* file, void* buffer, uint count);

    /// <summary>
    /// The length is 64-bit; VALBEMEXUploadFileDlg_OnOK narrows it to uint.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern ulong CFile_GetLength(CFile* file);

    /// <summary>
    /// Returns nonzero when the file opens; a null error means failures are reported only by the
    /// return value.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CFile_Open(CFile* file, sbyte* fileName, uint openFlags, CFileException* error);

    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern CFile* CFile_Construct(CFile* file);

    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CFile_Destruct(CFile* file);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CFile_Write(CFile* file, void* buffer, uint count);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int AfxMessageBox(sbyte* text, uint type, uint helpId);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern AFX_MSGMAP* CDialog_GetThisMessageMap();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern CRuntimeClass* CDialog_GetThisClass();

    /// <summary>
    /// templateId selects the dialog resource: 100 the About box, 102 the main dialog, 131 to 134
    /// the protocol, value, brightness and upload dialogs.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern CDialog* CDialog_Construct(CDialog* dialog, uint templateId, CWnd* parent);

    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CDialog_Destruct(CDialog* dialog);

    /// <summary>
    /// Returns a wrapper for the child control with that ID, or null when the dialog has none.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern CWnd* CWnd_GetDlgItem(CWnd* wnd, int nID);

    /// <summary>
    /// The code here passes 1 (SW_SHOWNORMAL) to show a control and 0 (SW_HIDE) to hide it.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CWnd_ShowWindow(CWnd* wnd, int nCmdShow);

    /// <summary>
    /// Each OnInitDialog here calls this first, so the member controls are bound before their
    /// window handles are read.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CDialog_OnInitDialog(CDialog* dialog);

    /// <summary>
    /// CWnd_Enable and CWnd_Disable pass the window handle read from offset 32 of the CWnd.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int EnableWindow(HWND__* hWnd, int bEnable);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern VALBEMEXCriticalSection* VALBEMEXCriticalSection_Construct(VALBEMEXCriticalSection* section);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern VALBEMEXSerialPeer* VALBEMEXSerialPeer_Construct(VALBEMEXSerialPeer* peer);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void VALBEMEXSerialPeer_Destruct(VALBEMEXSerialPeer* peer);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void VALBEMEXCriticalSection_Destruct(VALBEMEXCriticalSection* section);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int clock();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern FDLSendTelegram* FDLSendTelegram_Init(FDLSendTelegram* telegram, byte destinationAddress, byte sourceAddress, int functionCode, byte destinationSap, byte sourceSap, byte slot, byte index, byte* data, uint length);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void FDLSendTelegram_Destruct(FDLSendTelegram* telegram);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern FDLSendTelegram* FDLSendTelegram_Init(FDLSendTelegram* telegram, byte destinationAddress, byte sourceAddress, int functionCode, byte destinationSap, byte sourceSap, byte* data, uint length);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern FDLSendTelegram* FDLSendTelegram_Init(FDLSendTelegram* telegram, byte destinationAddress, byte sourceAddress, int functionCode);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CriticalSectionOwner_Destruct(VALBEMEXCriticalSection.Owner* owner);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern VALBEMEXCriticalSection.Owner* CriticalSectionOwner_Construct(VALBEMEXCriticalSection.Owner* owner, VALBEMEXCriticalSection* section);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint GetCurrentThreadId();

    /// <summary>
    /// LanreLixDlg_InitData registers 1025 for the main dialog's window, whose message map hands
    /// that message to ProfiBusGateway_ProcessResult.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint DPSetUserMsg(HWND__* hWnd, uint msg_id, uint wPar, uint lPar);

    /// <summary>
    /// ProfiBusGateway_Construct passes 1.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint DPEnableCommThread(int fEnable);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint RegisterWindowMessageA(sbyte* lpString);

    /// <summary>
    /// ProfiBusGateway_Construct passes null for both arguments.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint DPInit(sbyte* DLLPath, sbyte* DriverName);

    /// <summary>
    /// ProfiBusGateway_Exit reports success when this returns 0; the main dialog calls it on
    /// WM_DESTROY.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint DPExit();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint DPOpenSlave(byte SlaveAddr, DP_DATA* pDP_Data, uint no_communication);

    /// <summary>
    /// ProfiBusGateway_CloseSlave treats a nonzero low word of the result as failure.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint DPCloseSlave(byte SlaveAddr);

    /// <summary>
    /// Fills the DP_DATA block at offset 268 of the gateway; the read and write helpers test only
    /// the low 16 bits of the result.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint DPReadSlaveData(byte SlaveAddr, DP_DATA* pDP_Data, int no_update);

    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint DPWriteSlaveData(byte SlaveAddr, DP_DATA* pDP_Data);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint DPGetAsyncResult(ASYNC_RESULT* ar);

    /// <summary>
    /// Fills the result block at offset 1888 of the gateway; ProfiBusGateway_ProcessResult reads
    /// the result code from its first word.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint DPEReadResult(DPE_RESULT_INFO* result);

    /// <summary>
    /// Writes the new connection ID into *cid, offset 1600 of the gateway in
    /// ProfiBusGateway_OpenSlave.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint DPECreateConnection(uint* cid);

    /// <summary>
    /// Only queues the request; its outcome arrives later as message 1025, and the gateway's wait
    /// loops poll the state words that ProcessResult sets.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint DPESendRequest(DPE_REQUEST_INFO* request);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint DPChangeAddress(byte SlaveAddrOld, byte SlaveAddrNew);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(uint dwMilliseconds);

    /// <summary>
    /// Builds a member control wrapper with no window yet; DDX_Control attaches the window later.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern CWnd* CWnd_Construct(CWnd* wnd);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CComboBox_Destruct(CComboBox* comboBox);

    /// <summary>
    /// Attaches the dialog's child nIDC to rControl, after which the handle at offset 32 of
    /// rControl is valid.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void DDX_Control(CDataExchange* pDX, int nIDC, CWnd* rControl);

    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CWnd_SetWindowText(CWnd* wnd, sbyte* lpsz);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern sbyte* CSimpleString_GetBuffer(ATL.CSimpleString* str);

    /// <summary>
    /// Returns 0 for text that does not start with a number; LanreLixDlg_CheckSlave keeps the
    /// result at offset 160 of the main dialog.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int atoi(sbyte* @string);

    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CWnd_GetWindowText(CWnd* wnd, ATL.CString* lpszString);

    /// <summary>
    /// A null caption takes the application's title; type 0 is a plain OK box.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CWnd_MessageBox(CWnd* wnd, sbyte* text, sbyte* caption, uint type);

    /// <summary>
    /// Moves text between control nIDC and the CString in the direction the exchange asks for; the
    /// value dialog binds control 1038 to its CString at 120.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void DDX_Text(CDataExchange* pDX, int nIDC, ATL.CString* value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool CSimpleString_IsEmpty(ATL.CSimpleString* str);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CWnd_EnableWindow(CWnd* wnd, int bEnable);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void free(void* memory);

    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void InitializeCriticalSection(_RTL_CRITICAL_SECTION* criticalSection);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int lstrcmpiA(sbyte* string1, sbyte* string2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern std.basic_string* StdString_Construct(std.basic_string* str, sbyte* source);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CButton_Destruct(CButton* button);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CSliderCtrl_Destruct(CSliderCtrl* slider);

    /// <summary>
    /// Sets the slider's minimum and maximum; redraw 0 leaves the repaint to a later message.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CSliderCtrl_SetRange(CSliderCtrl* slider, int minimum, int maximum, int redraw);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CWinApp_Destruct(CWinApp* app);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern AFX_MSGMAP* CWinApp_GetThisMessageMap();

    /// <summary>
    /// Main passes null, so the application name is taken from the resources.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern CWinApp* CWinApp_Construct(CWinApp* app, sbyte* appName);

    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CWinApp_Cleanup(CWinApp* app);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CProgressCtrl_Destruct(CProgressCtrl* progress);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CEdit_Destruct(CEdit* edit);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CStatic_Destruct(CStatic* label);

    /// <summary>
    /// Returns the ID the dialog ended with; 1 is IDOK, which LanreLixDlg_RunSettingsRound tests
    /// before it goes on.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CDialog_DoModal(CDialog* dialog);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CWinApp_SetRegistryKey(CWinApp* app, sbyte* lpszRegistryKey);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void AfxEnableControlContainer(COccManager* pOccManager);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CWinApp_InitInstance(CWinApp* app);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void InitCommonControls();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void InitializeModule();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern AFX_MODULE_STATE* AfxGetModuleState();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CGdiObject_DeleteObject(CGdiObject* gdiObject);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern HINSTANCE__* AfxFindResourceHandle(sbyte* lpszName, sbyte* lpszType);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern HBITMAP__* LoadBitmapA(HINSTANCE__* hInstance, sbyte* lpBitmapName);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CGdiObject_Attach(CGdiObject* gdiObject, void* hObject);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int DrawIcon(HDC__* hdc, int x, int y, HICON__* hIcon);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int AppendMenuA(HMENU__* hMenu, uint flags, uint idNewItem, sbyte* newItem);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern HMENU__* GetSystemMenu(HWND__* hWnd, int revert);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern CMenu* CMenu_FromHandle(HMENU__* hMenu);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int IsIconic(HWND__* hWnd);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GetClientRect(HWND__* hWnd, tagRECT* rect);

    /// <summary>
    /// Hands the current message to default processing; each WindowProc here ends in it for
    /// messages it does not handle.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CWnd_Default(CWnd* wnd);

    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern HICON__* LoadIconA(HINSTANCE__* hInstance, sbyte* lpIconName);

    /// <summary>
    /// With a null lpTimerFunc the timer posts WM_TIMER to hWnd; nIDEvent comes back as the
    /// message's wParam.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint SetTimer(HWND__* hWnd, uint nIDEvent, uint uElapse, void* lpTimerFunc);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void UDPCommConfig_SetLocalAddress(SWFUDPCommConfig* config, std.basic_string* address, ushort port);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void UDPCommConfig_SetRemoteAddress(SWFUDPCommConfig* config, std.basic_string* address, ushort port);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern SWFUDPCommConfig* UDPCommConfig_Construct(SWFUDPCommConfig* config);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern SWFUDPTransmission* UDPTransmission_Construct(SWFUDPTransmission* transmission, SWFUDPCommConfig* config, ISWFReceiver* receiver, ISWFTelegramFactory* telegramFactory);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void UDPCommConfig_Destruct(SWFUDPCommConfig* config);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void UDPTransmission_Destruct(SWFUDPTransmission* transmission);

    /// <summary>
    /// Saves the controls' data back to the members and ends the dialog with IDOK; the OnOK
    /// handlers here call it last, after their own work.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CDialog_OnOK(CDialog* dialog);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CPaintDC_Destruct(CPaintDC* dc);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int GetSystemMetrics(int index);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern CPaintDC* CPaintDC_Construct(CPaintDC* dc, CWnd* wnd);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CComboBox_GetLBText(CComboBox* comboBox, int nIndex, ATL.CString* text);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CString_Replace(ATL.CString* str, sbyte* oldText, sbyte* newText);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CCmdTarget_BeginWaitCursor(CCmdTarget* target);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CCmdTarget_EndWaitCursor(CCmdTarget* target);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int fclose(_iobuf* stream);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CString_Find(ATL.CString* str, sbyte* sub);

    /// <summary>
    /// Steps over a whole character, two bytes for a lead byte in a multibyte code page, and stays
    /// on the terminator once there.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern sbyte* CharNextA(sbyte* current);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern exception* Exception_Construct(exception* exception);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void SerialCommConfig_SetBaudRate(VALBEMEXSerialCommConfig* config, int value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void SerialCommConfig_SetDataBits(VALBEMEXSerialCommConfig* config, int value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void SerialCommConfig_SetParity(VALBEMEXSerialCommConfig* config, int value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void SerialCommConfig_SetStopBits(VALBEMEXSerialCommConfig* config, int value);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void SerialCommConfig_SetPort(VALBEMEXSerialCommConfig* config, std.basic_string* port);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern VALBEMEXSerialCommConfig* SerialCommConfig_Construct(VALBEMEXSerialCommConfig* config);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern VALBEMEXSerialTransmission* SerialTransmission_Construct(VALBEMEXSerialTransmission* transmission, VALBEMEXSerialCommConfig* config, ISWFReceiver* receiver, ISWFTelegramFactory* telegramFactory);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void SerialCommConfig_Destruct(VALBEMEXSerialCommConfig* config);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void SerialTransmission_Destruct(VALBEMEXSerialTransmission* transmission);

    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern VALBEMEXLogger* VALBEMEXLogger_Construct(VALBEMEXLogger* logger);

    /// <summary>
    /// FirmwareUpload_InitEvent passes false, so the event starts unsignalled.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern VALBEMEXAutoResetEvent* VALBEMEXAutoResetEvent_Construct(VALBEMEXAutoResetEvent* evt, bool initialState);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void VALBEMEXAutoResetEvent_Destruct(VALBEMEXAutoResetEvent* evt);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void VALBEMEXLogger_Destruct(VALBEMEXLogger* logger);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern sbyte* itoa(int value, sbyte* buffer, int radix);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern ATL.CString* CFileDialog_GetPathName(CFileDialog* dialog, ATL.CString* result);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void CFileDialog_Destruct(CFileDialog* dialog);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CFileDialog_DoModal(CFileDialog* dialog);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern CFileDialog* CFileDialog_Construct(CFileDialog* dialog, int openFileDialog, sbyte* defaultExt, sbyte* fileName, uint flags, sbyte* filter, CWnd* parent, uint size);

    /// <summary>
    /// Compares exactly count bytes and returns 0 when they are equal.
    /// </summary>
    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int memcmp(void* buffer1, void* buffer2, uint count);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern sbyte* VALBEMEXException_GetMessage(VALBEMEXException* exception);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern _iobuf* fopen(sbyte* fileName, sbyte* mode);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void DebugOutput(sbyte* text);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CString_LoadString(ATL.CString* str, uint id);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int SetPriorityClass(void* process, uint priorityClass);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void* GetCurrentProcess();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void XMLDocument_Destruct(SWFXMLDocument* document);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void XMLNode_Destruct(SWFXMLNode* node);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern VALBEMEXString* XMLNode_GetAttribute(SWFXMLNode* node, VALBEMEXString* result, VALBEMEXString* name);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern SWFXMLNode* XMLNodeList_GetItem(SWFXMLNodeList* list, SWFXMLNode* result, int index);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void XMLNodeList_Destruct(SWFXMLNodeList* list);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void XMLNodeList_Assign(SWFXMLNodeList* list, SWFXMLNodeList* source);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern SWFXMLNodeList* XMLNode_SelectNodes(SWFXMLNode* node, SWFXMLNodeList* result, VALBEMEXString* query);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void XMLDocument_Load(SWFXMLDocument* document, VALBEMEXString* fileName);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern SWFXMLNodeList* XMLNodeList_Construct(SWFXMLNodeList* list);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern SWFXMLDocument* XMLDocument_Construct(SWFXMLDocument* document);

    /// <summary>
    /// Must succeed on a thread before COM objects are used there.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CoInitialize(void* reserved);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int XMLNodeList_GetLength(SWFXMLNodeList* list);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int fflush(_iobuf* stream);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void VALBEMEXThread_Start(VALBEMEXThread* thread);

    [DllImport("stubs")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern VALBEMEXTransmission* VALBEMEXTransmission_Construct(VALBEMEXTransmission* transmission, ISWFReceiver* receiver, ISWFTelegramFactory* telegramFactory);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void VALBEMEXTransmission_Destruct(VALBEMEXTransmission* transmission);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern sbyte* GetErrorText(int code);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern sbyte* GetErrorDescription(int code);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SpecialName, SuppressUnmanagedCodeSecurity]
    public static extern VALBEMEXException* VALBEMEXException_Construct(VALBEMEXException* exception, sbyte* file, int line, sbyte* module, sbyte* message, sbyte* details, sbyte* hint);

    /// <summary>
    /// Pairs with each successful WSAStartup.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int WSACleanup();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int closesocket(uint socketHandle);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void VALBEMEXThread_Stop(VALBEMEXThread* thread, uint timeout);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int send(uint socketHandle, sbyte* buffer, int length, int flags);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int connect(uint socketHandle, sockaddr* name, int nameLength);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint socket(int addressFamily, int type, int protocol);

    /// <summary>
    /// Returns INADDR_NONE for text that is not a dotted address.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint inet_addr(sbyte* address);

    /// <summary>
    /// Converts a port from host to network byte order before it is stored in a sockaddr.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern ushort htons(ushort hostShort);

    /// <summary>
    /// Must succeed before socket, connect or send are called.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int WSAStartup(ushort versionRequested, WSAData* data);

    /// <summary>
    /// Converts in place and returns the same pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern byte* _mbsupr(byte* str);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern tagOFNA* CFileDialog_GetOFN(CFileDialog* dialog);

    /// <summary>
    /// The copy comes from the C runtime heap and is released with free.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern sbyte* _strdup(sbyte* source);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CString_CompareNoCase(ATL.CString* str, sbyte* other);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern ATL.CString* CString_Left(ATL.CString* str, ATL.CString* result, int count);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int CString_FindFrom(ATL.CString* str, sbyte* sub, int start);

    /// <summary>
    /// The allocator returned here frees the ID list from SHBrowseForFolderA.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int SHGetMalloc(IMalloc** malloc);

    /// <summary>
    /// path must hold at least MAX_PATH characters; returns 0 when the ID list is not a file-system
    /// folder.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int SHGetPathFromIDListA(_ITEMIDLIST* idList, sbyte* path);

    /// <summary>
    /// Returns null when the user cancels; otherwise the list must be freed through SHGetMalloc's
    /// allocator.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern _ITEMIDLIST* SHBrowseForFolderA(_browseinfoA* browseInfo);

    /// <summary>
    /// Any of the four output buffers may be null to skip that part.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void _splitpath(sbyte* path, sbyte* drive, sbyte* dir, sbyte* fname, sbyte* ext);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern ATL.CString* CFileDialog_GetNextPathName(CFileDialog* dialog, ATL.CString* result, __POSITION** position);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern tagOFNA* CFileDialog_GetOFNConst(CFileDialog* dialog);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint _WinMainCRTStartup();

    public static uint GetInterfaceVersion()
    {
        return 3u;
    }

    /// <summary>
    /// Copy constructor that shares the string buffer; the data header sits 16 bytes before the
    /// character pointer, and the new string points 16 bytes past the header CStringData_AddRef
    /// returns.
    /// </summary>
    [SpecialName]
    public static VALBEMEXString* VALBEMEXString_Construct(VALBEMEXString* p, VALBEMEXString* source)
    {
        ATL.CStringData* data = CStringData_AddRef((ATL.CStringData*)(*(int*)source - 16));
        *(int*)p = (int)((nint)data + 16);
        return p;
    }

    public static void GdiplusDelete(void* in_pVoid)
    {
        // Releases through GdipFree, so only blocks from GdipAlloc belong here.
        GdipFree(in_pVoid);
    }

    public static byte VALBEMEXTagPool_NextTag(VALBEMEXTagPool* p)
    {
        // Clears the low four bits and steps by 16, so tags run 16, 32, up to 240. A stored 0x25
        // gives 0x20 + 16 = 48; a stored 240 gives 256, which the byte cast turns into 0.
        byte tag = (byte)((*(byte*)p & 240u) + 16u);
        *(byte*)p = tag;
        // Zero would follow 240, so the counter restarts at 16 and 0 is never returned.
        if (tag == 0)
        {
            *(byte*)p = 16;
        }
        return *(byte*)p;
    }

    /// <summary>
    /// Lazily created singleton kept in tagPool; it is not guarded against two threads creating it
    /// at once, and it is never freed here.
    /// </summary>
    public static VALBEMEXTagPool* VALBEMEXTagPool_GetInstance()
    {
        // Only the first call allocates; a failed allocation stores null, so a later call tries
        // again.
        if (tagPool == null)
        {
            // One byte is the whole object: the counter that VALBEMEXTagPool_NextTag steps.
            VALBEMEXTagPool* memory = (VALBEMEXTagPool*)@new(1u);
            bool constructed = false;
            VALBEMEXTagPool* instance;
            try
            {
                // Construction is only zeroing the counter, so the first NextTag returns 16.
                if (memory != null)
                {
                    *(byte*)memory = 0;
                    instance = memory;
                }
                else
                {
                    instance = null;
                }
                // Set once construction finished; if anything before it throws, the finally block
                // frees the block and the exception goes on with tagPool still null.
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    delete(memory);
                }
            }
            tagPool = instance;
        }
        return tagPool;
    }

    [SpecialName]
    public static ATL.CString* CString_Construct(ATL.CString* p, ATL.CSimpleString* strSrc)
    {
        // The CString is built as its CSimpleString base from strSrc, and the same pointer is
        // returned.
        CSimpleString_Construct((ATL.CSimpleString*)p, strSrc);
        return p;
    }

    public static sbyte* LogicError_What(std.logic_error* p)
    {
        // The message string sits 12 bytes into the logic_error; the pointer returned stays valid
        // only while that object lives.
        return StdString_CStr((std.basic_string*)((nint)p + 12));
    }

    public static void ThrowHResult(int hr)
    {
        // -2147024882 is E_OUTOFMEMORY (0x8007000E) and goes to the memory exception; any other
        // code goes to AfxThrowOleException unchanged.
        if (hr == -2147024882)
        {
            AfxThrowMemoryException();
        }
        AfxThrowOleException(hr);
    }

    /// <summary>
    /// Serialization, validation and dumping of a CObject do nothing here.
    /// </summary>
    public static void CObject_Serialize(CObject* p, CArchive* ar)
    {
    }

    public static void CObject_AssertValid(CObject* p)
    {
    }

    public static void CObject_Dump(CObject* p, CDumpContext* dc)
    {
    }

    public static void ThrowOutOfMemory()
    {
        // Reaches AfxThrowMemoryException through ThrowHResult.
        ThrowHResult(-2147024882);
    }

    public static void CSimpleString_PrepareWrite(ATL.CSimpleString* p, int nLength)
    {
        // The characters start 16 bytes after the header: +4 is the length, +8 the capacity, +12
        // the reference count.
        ATL.CStringData* data = (ATL.CStringData*)(*(int*)p - 16);
        int length = *(int*)((nint)data + 4);
        // A request below the current length is raised to it, so preparing a write never shortens
        // the kept text.
        if (length > nLength)
        {
            nLength = length;
        }
        // Data with more than one reference is not written in place: this string gets a private
        // copy first.
        if (*(int*)((nint)data + 12) > 1)
        {
            CSimpleString_Fork(p, nLength);
        }
        else
        {
            // Only unshared data is grown here; a block whose capacity already suffices is left
            // alone.
            int allocated = *(int*)((nint)data + 8);
            if (allocated < nLength)
            {
                int newLength = allocated;
                // Growth doubles up to 1024 and then adds 1024: capacity 100 needing 150 becomes
                // 200; capacity 2000 needing 2500 becomes 3024; capacity 10 needing 50 doubles to
                // 20 and is then raised to 50.
                if (newLength > 1024)
                {
                    newLength = newLength + 1024;
                }
                else
                {
                    newLength = newLength << 1;
                }
                if (newLength < nLength)
                {
                    newLength = nLength;
                }
                CSimpleString_Reallocate(p, newLength);
            }
        }
    }

    [SpecialName]
    public static VALBEMEXString* VALBEMEXString_Construct(VALBEMEXString* p, sbyte* str_i)
    {
        // Built as a CString from the null-terminated text str_i.
        CString_Construct((ATL.CString*)p, str_i);
        return p;
    }

    public static void CWnd_Enable(CWnd* p)
    {
        // Offset 32 of a CWnd holds its window handle, which is set once the control is bound, for
        // example by DDX_Control during OnInitDialog.
        EnableWindow((HWND__*)(*(int*)((nint)p + 32)), 1);
    }

    public static void CWnd_Disable(CWnd* p)
    {
        EnableWindow((HWND__*)(*(int*)((nint)p + 32)), 0);
    }

    public static void CWnd_DoDataExchange(CWnd* p, CDataExchange* pDX)
    {
    }

    public static int ComCriticalSection_Init(ATL.CComCriticalSection* p)
    {
        int result = 0;
        try
        {
            InitializeCriticalSection((_RTL_CRITICAL_SECTION*)p);
        }
        catch
        {
            // Returns an HRESULT: 0 when InitializeCriticalSection succeeds, E_OUTOFMEMORY when it
            // raises STATUS_NO_MEMORY (0xC0000017), and E_FAIL (0x80004005) for any other
            // exception.
            if (-1073741801 != Marshal.GetExceptionCode())
            {
                result = -2147467259;
            }
            else
            {
                result = -2147024882;
            }
        }
        return result;
    }

    public static sbyte* CSimpleString_GetBufferForWrite(ATL.CSimpleString* p)
    {
        ATL.CStringData* data = (ATL.CStringData*)(*(int*)p - 16);
        if (*(int*)((nint)data + 12) > 1)
        {
            // The fork keeps the current length as the capacity, so the private copy holds exactly
            // the existing text.
            CSimpleString_Fork(p, *(int*)((nint)data + 4));
        }
        // The pointer is read again here because a fork replaces the character pointer stored in
        // p.
        return (sbyte*)(*(int*)p);
    }

    public static sbyte* FindSubstring(sbyte* pStr, sbyte* pCharSet)
    {
        // An empty search string matches at the very start, as with strstr.
        int length = lstrlenA(pCharSet);
        if (length == 0)
        {
            return pStr;
        }
        sbyte* start = pStr;
        while (true)
        {
            sbyte first = *pCharSet;
            sbyte* cursor = start;
            // Scans for the needle's first byte, stepping with CharNextA so a trail byte of a
            // double-byte character is not taken as a match start.
            while (*cursor != first)
            {
                if (*cursor == 0)
                {
                    return null;
                }
                cursor = CharNextA(cursor);
                // Reaching the terminator after a step ends the search without a match.
                if (*cursor == 0)
                {
                    return null;
                }
            }
            // Example: searching "abd" in "abcabd" finds 'a' at 0, memcmp sees "abc" and fails,
            // the scan resumes at 1 and matches at 3.
            if (memcmp(cursor, pCharSet, (uint)length) == 0)
            {
                return cursor;
            }
            // Resumes one character past the failed candidate, so overlapping occurrences are
            // still found.
            start = CharNextA(cursor);
        }
    }

    /// <summary>
    /// Placement form: the memory belongs to whoever supplied place, so nothing is freed.
    /// </summary>
    public static void delete(void* memory, void* place)
    {
    }

    public static void FreeMemory(void* p)
    {
        delete(p);
    }

    public static VALBEMEXTransmission* ProfibusDPAsyncTransmissionFactory_Create(VALBEMEXProfibusDPAsyncTransmissionFactory* p, ISWFReceiver* pReceiver_i, ISWFTelegramFactory* pTelegramFactory_i)
    {
        // 72 bytes is the size of the transmission object built by
        // ProfibusDPAsyncTransmission_Construct; it must match that layout.
        VALBEMEXProfibusDPAsyncTransmission* memory = (VALBEMEXProfibusDPAsyncTransmission*)@new(72u);
        bool constructed = false;
        VALBEMEXProfibusDPAsyncTransmission* transmission;
        try
        {
            if (memory != null)
            {
                // The factory's settings sit at +4 gateway, +8 poll interval, +12 slave address
                // (one byte) and +16 connection ID, the layout FirmwareUpload_InitTransmission
                // writes.
                transmission = ProfibusDPAsyncTransmission_Construct(memory, pReceiver_i, pTelegramFactory_i, *(int*)((nint)p + 4), *(int*)((nint)p + 8), *(byte*)((nint)p + 12), *(int*)((nint)p + 16));
            }
            else
            {
                // A null allocation yields a null transmission without a constructor call.
                transmission = null;
            }
            constructed = true;
        }
        finally
        {
            // True only when the constructor threw; the block is freed and the exception goes on.
            // After success the block belongs to the returned transmission.
            if (!constructed)
            {
                delete(memory);
            }
        }
        // The DP async transmission is returned as its base VALBEMEXTransmission, which starts at
        // offset 0.
        return (VALBEMEXTransmission*)transmission;
    }

    /// <summary>
    /// Open, Close and Reset do nothing for the DP async transmission; FirmwareUpload talks to the
    /// gateway directly for its records.
    /// </summary>
    public static void ProfibusDPAsyncTransmission_Open(VALBEMEXProfibusDPAsyncTransmission* p)
    {
    }

    public static void ProfibusDPAsyncTransmission_Close(VALBEMEXProfibusDPAsyncTransmission* p)
    {
    }

    public static void ProfibusDPAsyncTransmission_Reset(VALBEMEXProfibusDPAsyncTransmission* p)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ProfibusDPAsyncTransmission_WaitForReply(VALBEMEXProfibusDPAsyncTransmission* p, uint timeout_i)
    {
        // Reports a reply at once, whatever the timeout, so FirmwareUpload_IsReachable's answer
        // rests on the event wait alone.
        return true;
    }

    /// <summary>
    /// The TCP transmission's lifecycle calls are empty as well; only construction and logging do
    /// work.
    /// </summary>
    public static void ProfibusViaTCPTransmission_Open(VALBEMEXProfibusViaTCPTransmission* p)
    {
    }

    public static void ProfibusViaTCPTransmission_Close(VALBEMEXProfibusViaTCPTransmission* p)
    {
    }

    public static void ProfibusViaTCPTransmission_Reset(VALBEMEXProfibusViaTCPTransmission* p)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ProfibusViaTCPTransmission_WaitForReply(VALBEMEXProfibusViaTCPTransmission* p, uint timeout_i)
    {
        return true;
    }

    public static void ProfibusViaTCPTransmission_Log(VALBEMEXProfibusViaTCPTransmission* p, ATL.CString* log_i)
    {
        // The logger sits 20 bytes into the transmission, where
        // ProfibusViaTCPTransmission_Construct builds it.
        VALBEMEXLogger_Log((VALBEMEXLogger*)((nint)p + 20), CSimpleString_GetString((ATL.CSimpleString*)log_i));
    }

    [SpecialName]
    public static VALBEMEXProfibusViaTCPTransmission* ProfibusViaTCPTransmission_Construct(VALBEMEXProfibusViaTCPTransmission* p, ISWFReceiver* pReceiver_i, ISWFTelegramFactory* pTelegramFactory_i)
    {
        // The base part is built first, then the logger inside the same object.
        VALBEMEXTransmission_Construct((VALBEMEXTransmission*)p, pReceiver_i, pTelegramFactory_i);
        VALBEMEXLogger_Construct((VALBEMEXLogger*)((nint)p + 20));
        return p;
    }

    /// <summary>
    /// Builds the DP async transmission in p: the base transmission, then the factory's settings,
    /// the gateway at 56, the poll interval at 60, the slave address at 64 and the connection ID
    /// at 68.
    /// </summary>
    public static VALBEMEXProfibusDPAsyncTransmission* ProfibusDPAsyncTransmission_Construct(VALBEMEXProfibusDPAsyncTransmission* p, ISWFReceiver* pReceiver_i, ISWFTelegramFactory* pTelegramFactory_i, int gateway, int interval, byte slaveAddress, int connectionId)
    {
        VALBEMEXTransmission_Construct((VALBEMEXTransmission*)p, pReceiver_i, pTelegramFactory_i);
        *(int*)((nint)p + 56) = gateway;
        *(int*)((nint)p + 60) = interval;
        *(byte*)((nint)p + 64) = slaveAddress;
        *(int*)((nint)p + 68) = connectionId;
        return p;
    }

    /// <summary>
    /// Adds a reference to a string's data and returns the same data.
    /// </summary>
    public static ATL.CStringData* CStringData_AddRef(ATL.CStringData* p)
    {
        // The reference count at +12 goes up with an interlocked increment, so concurrent holders
        // of the same data each count.
        InterlockedIncrement((int*)((nint)p + 12));
        return p;
    }

    /// <summary>
    /// Forks shared string data: the characters move into a private block for at least nLength
    /// characters, and the shared data loses this string's reference.
    /// </summary>
    public static void CSimpleString_Fork(ATL.CSimpleString* p, int nLength)
    {
        ATL.CStringData* data = (ATL.CStringData*)(*(int*)p - 16);
        int length = *(int*)((nint)data + 4);
        // The new block holds the 16-byte header, nLength characters and a terminator; length 5
        // forked with nLength 8 allocates 25 bytes and copies 6, the terminator included.
        ATL.CStringData* copy = (ATL.CStringData*)@new((uint)(16 + nLength + 1));
        *(int*)copy = *(int*)data;
        *(int*)((nint)copy + 4) = length;
        *(int*)((nint)copy + 8) = nLength;
        *(int*)((nint)copy + 12) = 1;
        memmove((void*)((nint)copy + 16), (void*)((nint)data + 16), (uint)(length + 1));
        // The old data loses this string's reference and is freed when none remains.
        if (InterlockedDecrement((int*)((nint)data + 12)) <= 0)
        {
            delete(data);
        }
        *(int*)p = (int)((nint)copy + 16);
    }

    /// <summary>
    /// Grows a private string block so that it holds nLength characters.
    /// </summary>
    public static void CSimpleString_Reallocate(ATL.CSimpleString* p, int nLength)
    {
        ATL.CStringData* data = (ATL.CStringData*)(*(int*)p - 16);
        ATL.CStringData* grown = (ATL.CStringData*)@new((uint)(16 + nLength + 1));
        // Copies the header, the characters and the terminator, so the length and the reference
        // count carry over; only the capacity at +8 is then replaced.
        memmove(grown, data, (uint)(16 + *(int*)((nint)data + 4) + 1));
        *(int*)((nint)grown + 8) = nLength;
        // The old block is freed without looking at the reference count;
        // CSimpleString_PrepareWrite calls this only for data with at most one reference.
        delete(data);
        *(int*)p = (int)((nint)grown + 16);
    }
}
