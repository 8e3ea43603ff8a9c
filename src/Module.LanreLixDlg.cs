using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe partial class Module
{
    private static int aboutDlgTable;

    private static int lanreLixDlgTable;

    [SpecialName]
    public static CAboutDlg* CAboutDlg_Construct(CAboutDlg* p)
    {
        CDialog_Construct((CDialog*)p, 100u, null);
        *(int*)p = DialogTable(ref aboutDlgTable, CDialog_WindowProc, (wnd, pDX) => CAboutDlg_DoDataExchange((CAboutDlg*)wnd, pDX));
        return p;
    }

    /// <summary>
    /// The message map of a dialog without handlers of its own: everything gets the default.
    /// </summary>
    public static int CDialog_WindowProc(CWnd* p, uint message, uint wParam, int lParam)
    {
        return CWnd_Default(p);
    }

    /// <summary>
    /// A new CString holding text, its characters in arena memory; the caller destroys it.
    /// </summary>
    public static int CString_FromText(string text)
    {
        sbyte* chars = (sbyte*)Marshal.StringToHGlobalAnsi(text);
        int str;
        CString_Construct((ATL.CString*)&str, chars);
        Marshal.FreeHGlobal((IntPtr)chars);
        return str;
    }

    public static void CWnd_MessageBoxText(CWnd* p, string text)
    {
        int message = CString_FromText(text);
        CWnd_MessageBox(p, (sbyte*)message, null, 0u);
        CString_Destruct((ATL.CString*)&message);
    }

    /// <summary>
    /// Reads a control's text into a CString that the caller destroys.
    /// </summary>
    public static int CWnd_GetWindowTextString(CWnd* p)
    {
        int text;
        CString_Construct((ATL.CString*)&text);
        CWnd_GetWindowText(p, (ATL.CString*)&text);
        return text;
    }

    [SpecialName]
    public static LanreLixDlg* LanreLixDlg_Construct(LanreLixDlg* p, CWnd* pParent)
    {
        CDialog_Construct((CDialog*)p, 102u, pParent);
        *(int*)p = DialogTable(ref lanreLixDlgTable, LanreLixDlg_WindowProc, (wnd, pDX) => LanreLixDlg_DoDataExchange((LanreLixDlg*)wnd, pDX));
        // The eleven member controls that DoDataExchange binds, 84 bytes each from 172 on.
        for (int offset = 172; offset < 1096; offset += 84)
        {
            CWnd_Construct((CWnd*)((nint)p + offset));
        }
        // 128 is the application's icon.
        *(int*)((nint)p + 168) = (int)LoadIconA(null, (sbyte*)128);
        return p;
    }

    public static void LanreLixDlg_Destruct(LanreLixDlg* p)
    {
        CDialog_Destruct((CDialog*)p);
    }

    /// <summary>
    /// The main dialog's message map.
    /// </summary>
    public static int LanreLixDlg_WindowProc(CWnd* p, uint message, uint wParam, int lParam)
    {
        LanreLixDlg* dialog = (LanreLixDlg*)p;
        switch (message)
        {
            // WM_INITDIALOG
            case 272u:
                return LanreLixDlg_OnInitDialog(dialog);
            // WM_TIMER
            case 275u:
                LanreLixDlg_OnTimer(dialog, wParam);
                return 0;
            // WM_QUERYDRAGICON
            case 55u:
                return (int)LanreLixDlg_OnQueryDragIcon(dialog);
            // WM_USER + 1, which the DP driver sends when a result is ready
            case 1025u:
                ProfiBusGateway_ProcessResult(ProfiBusGateway_GetInstance());
                return 0;
            // WM_DESTROY
            case 2u:
                ProfiBusGateway_Exit(ProfiBusGateway_GetInstance());
                break;
            // WM_SYSCOMMAND: 16 is the About box's item in the system menu.
            case 274u:
                if (wParam == 16u)
                {
                    CAboutDlg* about = (CAboutDlg*)@new(116u);
                    CAboutDlg_Construct(about);
                    CDialog_DoModal((CDialog*)about);
                    CAboutDlg_Destruct(about);
                    delete(about);
                    return 0;
                }
                break;
            // WM_COMMAND: BN_CLICKED is 0, so wParam is the button's ID.
            case 273u:
                switch (wParam)
                {
                    case 1011u:
                        LanreLixDlg_ShowFirmwareView(dialog);
                        return 0;
                    case 1012u:
                        LanreLixDlg_ShowSettingsView(dialog);
                        return 0;
                    case 1001u:
                        LanreLixDlg_OnButtonStart(dialog);
                        return 0;
                    case 1004u:
                        LanreLixDlg_OnButtonUpload(dialog);
                        return 0;
                }
                break;
        }
        return CWnd_Default(p);
    }

    public static int LanreLixDlg_OnInitDialog(LanreLixDlg* p)
    {
        CDialog_OnInitDialog((CDialog*)p);
        // Timer 1: its first tick sets up the gateway and the uploader.
        SetTimer((HWND__*)(*(int*)((nint)p + 32)), 1u, 100u, null);
        return 1;
    }

    /// <summary>
    /// The first tick: the gateway sends its results to this dialog, the uploader is made and kept
    /// at 116, and the dialog starts in the firmware view.
    /// </summary>
    public static void LanreLixDlg_InitData(LanreLixDlg* p)
    {
        ProfiBusGateway_GetInstance();
        // 1025 is WM_USER + 1.
        DPSetUserMsg((HWND__*)(*(int*)((nint)p + 32)), 1025u, 0u, 0u);
        FirmwareUpload* upload = (FirmwareUpload*)@new(104u);
        FirmwareUpload_Initialize(upload);
        *(int*)((nint)p + 116) = (int)upload;
        LanreLixDlg_ShowFirmwareView(p);
    }

    /// <summary>
    /// The Start action follows the view: the settings flag at 125 chooses
    /// LanreLixDlg_RunSettingsRound.
    /// </summary>
    public static void LanreLixDlg_SetStartAction(LanreLixDlg* p)
    {
        *(byte*)((nint)p + 128) = *(byte*)((nint)p + 125);
    }

    public static byte ToProfibusAddress(int address)
    {
        return (byte)address;
    }

    /// <summary>
    /// Start in the firmware view: reads the address from 1002, opens the connection, waits for
    /// the slave and says whether and in which mode it answered.
    /// </summary>
    public static void LanreLixDlg_CheckSlave(LanreLixDlg* p)
    {
        int text = CWnd_GetWindowTextString((CWnd*)((nint)p + 172));
        *(int*)((nint)p + 160) = atoi((sbyte*)text);
        CString_Destruct((ATL.CString*)&text);
        byte address = LanreLixDlg_GetProfibusAddress(p);
        FirmwareUpload* upload = (FirmwareUpload*)(*(int*)((nint)p + 116));
        FirmwareUpload_ChangeSlaveAddress(upload, address);
        FirmwareUpload_SetFC2Address(upload, address);
        ProfiBusInterface_BihlUndWiedemann* gateway = ProfiBusGateway_GetInstance();
        bool opened = false;
        for (int attempt = 0; !opened && attempt < *(int*)((nint)upload + 4); attempt++)
        {
            opened = ProfiBusGateway_OpenSlave(gateway, address);
        }
        if (opened)
        {
            FirmwareUpload_SetConnectionId(upload, *(uint*)((nint)gateway + 1600));
        }
        bool kernelMode;
        string message;
        if (!FirmwareUpload_WaitForSlave(upload, 1000, &kernelMode))
        {
            message = "No slave answers at address " + address + ".";
        }
        else if (kernelMode)
        {
            message = "Slave " + address + " answers in kernel mode.";
        }
        else
        {
            message = "Slave " + address + " answers.";
        }
        int log = CString_FromText(message);
        FirmwareUpload_Log(upload, (ATL.CString*)&log);
        CString_Destruct((ATL.CString*)&log);
        CWnd_MessageBoxText((CWnd*)p, message);
        FirmwareUpload_Finish(upload);
    }

    /// <summary>
    /// Start in the settings view: the protocol address, value and brightness dialogs in turn,
    /// each with its record of the slave. Cancel stops the round.
    /// </summary>
    public static void LanreLixDlg_RunSettingsRound(LanreLixDlg* p)
    {
        FirmwareUpload* upload = (FirmwareUpload*)(*(int*)((nint)p + 116));
        SetGetProtocolAddressDialog* protocol = (SetGetProtocolAddressDialog*)@new(216u);
        SetGetProtocolAddressDialog_Construct(protocol, (CWnd*)p);
        SetGetProtocolAddressDialog_SetFirmwareUpload(protocol, upload);
        int result = CDialog_DoModal((CDialog*)protocol);
        SetGetProtocolAddressDialog_Destruct(protocol);
        delete(protocol);
        if (result != 1)
        {
            return;
        }
        // Record (2, 0) is the value's text.
        byte* record = stackalloc byte[256];
        SetGetValueDialog* value = (SetGetValueDialog*)@new(124u);
        SetGetValueDialog_Construct(value, (CWnd*)p);
        record[FirmwareUpload_ReadRecord(upload, 2, 0, 255u, record)] = 0;
        CString_Assign((ATL.CString*)((nint)value + 120), (sbyte*)record);
        result = CDialog_DoModal((CDialog*)value);
        if (result == 1)
        {
            ATL.CSimpleString* text = (ATL.CSimpleString*)((nint)value + 120);
            FirmwareUpload_WriteRecord(upload, 2, 0, (uint)CSimpleString_GetLength(text), (byte*)CSimpleString_GetString(text));
        }
        SetGetValueDialog_Destruct(value);
        delete(value);
        if (result != 1)
        {
            return;
        }
        // Record (3, 0) is the brightness, one byte.
        VALBEMEXBrightnessModifierDlg* brightness = (VALBEMEXBrightnessModifierDlg*)@new(376u);
        VALBEMEXBrightnessModifierDlg_Construct(brightness, (CWnd*)p);
        FirmwareUpload_ReadRecord(upload, 3, 0, 1u, (byte*)((nint)brightness + 372));
        if (CDialog_DoModal((CDialog*)brightness) == 1)
        {
            byte level = VALBEMEXBrightnessModifierDlg_GetBrightness(brightness);
            FirmwareUpload_WriteRecord(upload, 3, 0, 1u, &level);
        }
        VALBEMEXBrightnessModifierDlg_Destruct(brightness);
        delete(brightness);
    }

    /// <summary>
    /// Upload: the upload dialog, modal, with the uploader.
    /// </summary>
    public static void LanreLixDlg_OpenUploadDialog(LanreLixDlg* p)
    {
        VALBEMEXUploadFileDlg* upload = (VALBEMEXUploadFileDlg*)@new(216u);
        VALBEMEXUploadFileDlg_Construct(upload, (CWnd*)p);
        VALBEMEXUploadFileDlg_SetFirmwareUpload(upload, (FirmwareUpload*)(*(int*)((nint)p + 116)));
        CDialog_DoModal((CDialog*)upload);
        VALBEMEXUploadFileDlg_Destruct(upload);
        delete(upload);
    }

    public static void CAboutDlg_Destruct(CAboutDlg* p)
    {
        CDialog_Destruct((CDialog*)p);
    }

    public static void CAboutDlg_DoDataExchange(CAboutDlg* p, CDataExchange* pDX)
    {
    }

    public static void LanreLixDlg_DoDataExchange(LanreLixDlg* p, CDataExchange* pDX)
    {
        // Each control ID is bound to a member control at a fixed offset; the offsets step by 84
        // bytes, one control object each.
        DDX_Control(pDX, 1002, (CWnd*)((nint)p + 172));
        DDX_Control(pDX, 1003, (CWnd*)((nint)p + 256));
        DDX_Control(pDX, 1006, (CWnd*)((nint)p + 340));
        DDX_Control(pDX, 1005, (CWnd*)((nint)p + 424));
        DDX_Control(pDX, 1007, (CWnd*)((nint)p + 508));
        DDX_Control(pDX, 1010, (CWnd*)((nint)p + 592));
        DDX_Control(pDX, 1000, (CWnd*)((nint)p + 676));
        DDX_Control(pDX, 1013, (CWnd*)((nint)p + 760));
        DDX_Control(pDX, 1014, (CWnd*)((nint)p + 844));
        DDX_Control(pDX, 1009, (CWnd*)((nint)p + 928));
        DDX_Control(pDX, 1019, (CWnd*)((nint)p + 1012));
    }

    public static HICON__* LanreLixDlg_OnQueryDragIcon(LanreLixDlg* p)
    {
        return (HICON__*)(*(int*)((nint)p + 168));
    }

    /// <summary>
    /// Switches the dialog into firmware mode. The four mode flags at offsets 124 to 127 are
    /// exclusive, and only 126 is set here.
    /// </summary>
    public static void LanreLixDlg_ShowFirmwareView(LanreLixDlg* p)
    {
        *(byte*)((nint)p + 126) = 1;
        *(byte*)((nint)p + 125) = 0;
        *(byte*)((nint)p + 127) = 0;
        *(byte*)((nint)p + 124) = 0;
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1003), 1);
        CWnd_ShowWindow((CWnd*)((nint)p + 256), 1);
        CWnd_ShowWindow((CWnd*)((nint)p + 592), 0);
        // LanreLixDlg_SetStartAction runs after the 256 and 592 controls have their visibility set
        // and before the per-ID visibility changes.
        LanreLixDlg_SetStartAction(p);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1018), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1014), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1010), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1008), 1);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1007), 1);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1002), 1);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1031), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1028), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1024), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1023), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1041), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1040), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1022), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1026), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1006), 1);
    }

    /// <summary>
    /// Switches to settings mode: flag 125 is set and the int at 132 is set to 1.
    /// </summary>
    public static void LanreLixDlg_ShowSettingsView(LanreLixDlg* p)
    {
        *(int*)((nint)p + 132) = 1;
        *(byte*)((nint)p + 124) = 0;
        *(byte*)((nint)p + 126) = 0;
        *(byte*)((nint)p + 127) = 0;
        *(byte*)((nint)p + 125) = 1;
        CWnd_ShowWindow((CWnd*)((nint)p + 256), 0);
        CWnd_ShowWindow((CWnd*)((nint)p + 592), 1);
        LanreLixDlg_SetStartAction(p);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1018), 1);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1014), 1);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1010), 1);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1008), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1007), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1031), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1028), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1024), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1023), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1041), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1040), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1022), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1026), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1006), 0);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1002), 1);
    }

    public static void LanreLixDlg_OnButtonStart(LanreLixDlg* p)
    {
        // The byte at offset 128 chooses which action the Start button runs, LanreLixDlg_CheckSlave
        // or LanreLixDlg_RunSettingsRound.
        if (*(byte*)((nint)p + 128) == 0)
        {
            LanreLixDlg_CheckSlave(p);
        }
        else
        {
            LanreLixDlg_RunSettingsRound(p);
        }
    }

    public static byte LanreLixDlg_GetProfibusAddress(LanreLixDlg* p)
    {
        return ToProfibusAddress(*(int*)((nint)p + 160));
    }

    public static void LanreLixDlg_OnButtonUpload(LanreLixDlg* p)
    {
        LanreLixDlg_OpenUploadDialog(p);
    }

    /// <summary>
    /// The first timer tick runs LanreLixDlg_InitData exactly once, guarded by the static
    /// dataInitialized flag. Every tick still goes to default processing.
    /// </summary>
    public static void LanreLixDlg_OnTimer(LanreLixDlg* p, uint nIDEvent)
    {
        if (!dataInitialized)
        {
            dataInitialized = true;
            LanreLixDlg_InitData(p);
        }
        CWnd_Default((CWnd*)p);
    }
}
