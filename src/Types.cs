using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// The native types that the code names. They are only ever reached through pointers and byte
// offsets, so each is an empty struct, sized where the code shows its size.

[StructLayout(LayoutKind.Sequential, Size = 1096)]
internal struct LanreLixDlg
{
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    internal struct T_FLASHITEM { }
}

[StructLayout(LayoutKind.Sequential, Size = 104)]
internal struct FirmwareUpload { }

[StructLayout(LayoutKind.Sequential, Size = 336)]
internal struct ProfiBusInterface { }

[StructLayout(LayoutKind.Sequential, Size = 2180)]
internal struct ProfiBusInterface_BihlUndWiedemann { }

[StructLayout(LayoutKind.Sequential, Size = 72)]
internal struct VALBEMEXProfibusDPAsyncTransmission { }

[StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct VALBEMEXTagPool { }

/// <summary>
/// The one bus interface that profibusInterface holds: either the default interface or the
/// gateway, whichever getter runs first.
/// </summary>
internal struct AbstractProfibusInterface { }

internal struct VALBEMEXCriticalSection
{
    internal struct Owner { }
}

namespace ATL
{
    internal struct CAtlBaseModule { }
    internal struct CComCriticalSection { }
    internal struct CSimpleString { }
    internal struct CString { }
    internal struct CStringData { }
    internal struct IAtlStringMgr { }
}

namespace std
{
    internal struct allocator { }
    internal struct basic_string { }
    internal struct logic_error { }
    internal struct vector { }
    internal struct _Nonscalar_ptr_iterator_tag { }
}

namespace Gdiplus
{
    internal struct BitmapData { }
    internal struct GdiplusStartupInput { }
    internal struct GdiplusStartupOutput { }
    internal struct GpBitmap { }
    internal struct GpImage { }
    internal struct Rect { }
}

internal struct AFX_MODULE_STATE { }
internal struct AFX_MSGMAP { }
internal struct ASYNC_RESULT { }
internal struct CAboutDlg { }
internal struct CArchive { }
internal struct CButton { }
internal struct CCmdTarget { }
internal struct CComboBox { }
internal struct CDataExchange { }
internal struct CDialog { }
internal struct CDumpContext { }
internal struct CEdit { }
internal struct CException { }
internal struct CFile { }
internal struct CFileDialog { }
internal struct CFileException { }
internal struct CGdiObject { }
internal struct CMenu { }
internal struct CObject { }
internal struct COccManager { }
internal struct CPaintDC { }
internal struct CProgressCtrl { }
internal struct CRuntimeClass { }
internal struct CSliderCtrl { }
internal struct CStatic { }
internal struct CWinApp { }
internal struct CWnd { }
internal struct DPE_REQUEST_INFO { }
internal struct DPE_RESULT_INFO { }
internal struct DP_DATA { }
internal struct FCReceiveTelegram { }
internal struct FCSendTelegram { }
internal struct FDLSendTelegram { }
internal struct HBITMAP__ { }
internal struct HDC__ { }
internal struct HICON__ { }
internal struct HINSTANCE__ { }
internal struct HMENU__ { }
internal struct HRSRC__ { }
internal struct HWND__ { }
internal struct IMalloc { }
internal struct ISWFReceiver { }
internal struct ISWFTelegramFactory { }
internal struct LanreLixApp { }
internal struct SWFFCReceiveTelegramFactory { }
internal struct SWFFCSendTelegramFactory { }
internal struct SWFUDPCommConfig { }
internal struct SWFUDPTransmission { }
internal struct SWFXMLDocument { }
internal struct SWFXMLNode { }
internal struct SWFXMLNodeList { }
internal struct SetGetProtocolAddressDialog { }
internal struct SetGetValueDialog { }
internal struct VALBEMEXAutoResetEvent { }
internal struct VALBEMEXBrightnessModifierDlg { }
internal struct VALBEMEXEvent { }
internal struct VALBEMEXException { }
internal struct VALBEMEXLogger { }
internal struct VALBEMEXProfibusDPAsyncTransmissionFactory { }
internal struct VALBEMEXProfibusViaTCPTransmission { }
internal struct VALBEMEXSerialCommConfig { }
internal struct VALBEMEXSerialPeer { }
internal struct VALBEMEXSerialTransmission { }
internal struct VALBEMEXString { }
internal struct VALBEMEXThread { }
internal struct VALBEMEXTransmission { }
internal struct VALBEMEXUploadFileDlg { }
internal struct WSAData { }
internal struct _FILETIME { }
internal struct _ITEMIDLIST { }
internal struct _OSVERSIONINFOA { }
internal struct _RTL_CRITICAL_SECTION { }
internal struct _SYSTEMTIME { }
internal struct _TIME_ZONE_INFORMATION { }
internal struct __POSITION { }
internal struct _browseinfoA { }
internal struct _iobuf { }
internal struct _s__ThrowInfo { }
internal struct exception { }
internal struct sockaddr { }
internal struct tagMSG { }
internal struct tagNMHDR { }
internal struct tagOFNA { }
internal struct tagRECT { }

// Slot 0 of a dialog's table: its window procedure, the message map.
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate int WindowProcedure(CWnd* p, uint message, uint wParam, int lParam);

// Slot 1 of a dialog's table: its DoDataExchange.
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate void DataExchange(CWnd* p, CDataExchange* pDX);

internal unsafe partial class Module
{
    // The tag pool's single instance.
    internal static VALBEMEXTagPool* tagPool;

    // The bus interface's single instance, shared by ProfiBusInterface_GetInstance and
    // ProfiBusGateway_GetInstance.
    internal static AbstractProfibusInterface* profibusInterface;

    // Set by the main dialog's first timer tick.
    internal static bool dataInitialized;

    // The procedures that the dialogs' tables point to stay alive as long as the program.
    private static readonly List<Delegate> tableEntries = new List<Delegate>();

    /// <summary>
    /// Returns the table of two 8-byte slots that sits at +0 of each dialog of one class, made in
    /// arena memory the first time: slot 0 the window procedure, slot 1 DoDataExchange.
    /// </summary>
    private static int DialogTable(ref int table, WindowProcedure procedure, DataExchange exchange)
    {
        if (table == 0)
        {
            tableEntries.Add(procedure);
            tableEntries.Add(exchange);
            nint* slots = (nint*)@new(16u);
            slots[0] = Marshal.GetFunctionPointerForDelegate(procedure);
            slots[1] = Marshal.GetFunctionPointerForDelegate(exchange);
            table = (int)slots;
        }
        return table;
    }
}
