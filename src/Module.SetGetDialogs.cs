/*
 * Implements two modal dialogs that edit slave settings through a FirmwareUpload. The protocol
 * dialog fills its list, reads record (1, 0) with a protocol code and six address bytes, lets the
 * user pick protocol 0, 3 or 4, and on OK parses, checks and writes the record back. Its state
 * sits at fixed offsets: address bytes at 116, list index at 122, uploader at 128, the list
 * control at 132 with its window handle at 164. The value dialog only holds a CString at 120 bound
 * to control 1038, which the caller fills and reads around DoModal.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe partial class Module
{
    public static void SetGetProtocolAddressDialog_DoDataExchange(SetGetProtocolAddressDialog* p, CDataExchange* pDX)
    {
        // Binds the protocol list 1041; its window handle is then at 132 + 32 = 164.
        DDX_Control(pDX, 1041, (CWnd*)((nint)p + 132));
    }

    public static void SetGetProtocolAddressDialog_OnSelChangeProtocol(SetGetProtocolAddressDialog* p)
    {
        // 327 is CB_GETCURSEL; with no selection its -1 is stored as index 255 by the byte cast.
        SetGetProtocolAddressDialog_SetProtocolIndex(p, (uint)SendMessageA((HWND__*)(*(int*)((nint)p + 164)), 327u, 0u, 0));
        SetGetProtocolAddressDialog_UpdateAddressField(p);
    }

    public static int SetGetProtocolAddressDialog_OnInitDialog(SetGetProtocolAddressDialog* p)
    {
        // The base runs first so the list is bound before InitData sends to its handle.
        CDialog_OnInitDialog((CDialog*)p);
        SetGetProtocolAddressDialog_InitData(p);
        SetGetProtocolAddressDialog_UpdateAddressField(p);
        return 1;
    }

    public static byte SetGetProtocolAddressDialog_ReadProtocolType(SetGetProtocolAddressDialog* p)
    {
        // List positions 0, 1 and 2 stand for protocols 0, 3 and 4, the order InitData adds them.
        switch (SendMessageA((HWND__*)(*(int*)((nint)p + 164)), 327u, 0u, 0))
        {
            case 0:
                return 0;
            case 1:
                return 3;
            case 2:
                return 4;
            default:
                break;
        }
        // No selection (-1) or any other position reads as protocol 0.
        return 0;
    }

    public static void SetGetProtocolAddressDialog_SetFirmwareUpload(SetGetProtocolAddressDialog* p, FirmwareUpload* pFrimwareUpload_i)
    {
        *(int*)((nint)p + 128) = (int)pFrimwareUpload_i;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool SetGetProtocolAddressDialog_CheckValues(SetGetProtocolAddressDialog* p, uint uiProtocolType)
    {
        bool valid = false;
        switch (uiProtocolType)
        {
            // Protocol 0 needs no address and is always valid.
            case 0:
                valid = true;
                break;
            case 3:
                byte* address = (byte*)((nint)p + 116);
                // Valid when any byte is nonzero and none exceeds 254: 10.0.0.0.0.0 passes, six
                // zeros fail, and a 255 anywhere fails even after a nonzero byte because the break
                // leaves valid false.
                for (int i = 0; i < 6; i++)
                {
                    if (address[i] != 0)
                    {
                        valid = true;
                    }
                    if (address[i] > 254u)
                    {
                        valid = false;
                        break;
                    }
                }
                break;
            default:
                // Protocol 4 is valid; every other code is not.
                valid = uiProtocolType == 4u;
                break;
        }
        return valid;
    }

    public static void SetGetValueDialog_DoDataExchange(SetGetValueDialog* p, CDataExchange* pDX)
    {
        // Control 1038 edits the CString at 120 in both directions.
        DDX_Text(pDX, 1038, (ATL.CString*)((nint)p + 120));
    }

    private static int protocolAddressDialogTable;

    private static int valueDialogTable;

    [SpecialName]
    public static SetGetProtocolAddressDialog* SetGetProtocolAddressDialog_Construct(SetGetProtocolAddressDialog* p, CWnd* pParent)
    {
        // Template 131, with the list member at 132 built right after.
        CDialog_Construct((CDialog*)p, 131u, pParent);
        *(int*)p = DialogTable(ref protocolAddressDialogTable, SetGetProtocolAddressDialog_WindowProc, (wnd, pDX) => SetGetProtocolAddressDialog_DoDataExchange((SetGetProtocolAddressDialog*)wnd, pDX));
        CWnd_Construct((CWnd*)((nint)p + 132));
        return p;
    }

    public static void SetGetProtocolAddressDialog_Destruct(SetGetProtocolAddressDialog* p)
    {
        CDialog_Destruct((CDialog*)p);
    }

    public static int SetGetProtocolAddressDialog_WindowProc(CWnd* p, uint message, uint wParam, int lParam)
    {
        SetGetProtocolAddressDialog* dialog = (SetGetProtocolAddressDialog*)p;
        switch (message)
        {
            // WM_INITDIALOG
            case 272u:
                return SetGetProtocolAddressDialog_OnInitDialog(dialog);
            // WM_COMMAND: OK, or CBN_SELCHANGE (1 in the high word) of the protocol list 1041.
            case 273u:
                if (wParam == 1u)
                {
                    SetGetProtocolAddressDialog_OnOK(dialog);
                    return 0;
                }
                if (wParam == (1u << 16 | 1041u))
                {
                    SetGetProtocolAddressDialog_OnSelChangeProtocol(dialog);
                    return 0;
                }
                break;
        }
        return CWnd_Default(p);
    }

    /// <summary>
    /// Fills the protocol list in ReadProtocolType's order and shows the slave's record (1, 0),
    /// its protocol code and six address bytes, if it has one.
    /// </summary>
    public static void SetGetProtocolAddressDialog_InitData(SetGetProtocolAddressDialog* p)
    {
        HWND__* list = (HWND__*)(*(int*)((nint)p + 164));
        // Added in this order so list positions 0, 1 and 2 match ReadProtocolType's mapping.
        foreach (string name in new[] { "Protocol 0", "Protocol 3", "Protocol 4" })
        {
            int entry = CString_FromText(name);
            // 323 is CB_ADDSTRING.
            SendMessageA(list, 323u, 0u, entry);
            CString_Destruct((ATL.CString*)&entry);
        }
        byte* record = stackalloc byte[255];
        // Only a full 7-byte reply is used: byte 0 the protocol code, bytes 1 to 6 the address; a
        // shorter reply leaves the fields as they were.
        if (FirmwareUpload_ReadRecord((FirmwareUpload*)(*(int*)((nint)p + 128)), 1, 0, 7u, record) == 7u)
        {
            // Codes other than 3 and 4 select position 0.
            SetGetProtocolAddressDialog_SetProtocolIndex(p, record[0] == 3 ? 1u : record[0] == 4 ? 2u : 0u);
            memmove((void*)((nint)p + 116), record + 1, 6u);
            // Shown as six dot-separated decimals, the form OnOK parses back.
            int address = CString_FromText(string.Join(".", record[1], record[2], record[3], record[4], record[5], record[6]));
            CWnd_SetWindowText(CWnd_GetDlgItem((CWnd*)p, 1042), (sbyte*)address);
            CString_Destruct((ATL.CString*)&address);
        }
        // 334 is CB_SETCURSEL.
        SendMessageA(list, 334u, *(byte*)((nint)p + 122), 0);
    }

    public static void SetGetProtocolAddressDialog_SetProtocolIndex(SetGetProtocolAddressDialog* p, uint nIndex)
    {
        *(byte*)((nint)p + 122) = (byte)nIndex;
    }

    /// <summary>
    /// The address field 1042 is only for protocol 3.
    /// </summary>
    public static void SetGetProtocolAddressDialog_UpdateAddressField(SetGetProtocolAddressDialog* p)
    {
        CWnd* address = CWnd_GetDlgItem((CWnd*)p, 1042);
        if (SetGetProtocolAddressDialog_ReadProtocolType(p) == 3)
        {
            CWnd_Enable(address);
        }
        else
        {
            CWnd_Disable(address);
        }
    }

    /// <summary>
    /// Reads the six numbers of 1042 into 116. Valid values go to the slave's record (1, 0) and
    /// end the dialog; others get a message box and the dialog stays.
    /// </summary>
    public static void SetGetProtocolAddressDialog_OnOK(SetGetProtocolAddressDialog* p)
    {
        int text = CWnd_GetWindowTextString(CWnd_GetDlgItem((CWnd*)p, 1042));
        // Missing parts, non-numbers and values above 255 become 0: "1.2.x" gives 1, 2, 0, 0, 0,
        // 0.
        string[] numbers = new string((sbyte*)text).Split('.');
        CString_Destruct((ATL.CString*)&text);
        byte* address = (byte*)((nint)p + 116);
        for (int i = 0; i < 6; i++)
        {
            address[i] = i < numbers.Length && byte.TryParse(numbers[i], out byte number) ? number : (byte)0;
        }
        byte protocol = SetGetProtocolAddressDialog_ReadProtocolType(p);
        // Invalid input keeps the dialog open so the user can correct it.
        if (!SetGetProtocolAddressDialog_CheckValues(p, protocol))
        {
            CWnd_MessageBoxText((CWnd*)p, "The address does not fit protocol " + protocol + ".");
            return;
        }
        byte* record = stackalloc byte[7];
        record[0] = protocol;
        // Record layout: the protocol code, then the six address bytes.
        memmove(record + 1, address, 6u);
        FirmwareUpload_WriteRecord((FirmwareUpload*)(*(int*)((nint)p + 128)), 1, 0, 7u, record);
        // Ends with IDOK, which LanreLixDlg_RunSettingsRound needs to continue.
        CDialog_OnOK((CDialog*)p);
    }

    [SpecialName]
    public static SetGetValueDialog* SetGetValueDialog_Construct(SetGetValueDialog* p, CWnd* pParent)
    {
        // Template 132; the CString at 120 starts empty until the caller assigns the record text.
        CDialog_Construct((CDialog*)p, 132u, pParent);
        *(int*)p = DialogTable(ref valueDialogTable, CDialog_WindowProc, (wnd, pDX) => SetGetValueDialog_DoDataExchange((SetGetValueDialog*)wnd, pDX));
        CString_Construct((ATL.CString*)((nint)p + 120));
        return p;
    }

    public static void SetGetValueDialog_Destruct(SetGetValueDialog* p)
    {
        // The member CString is destroyed before the base, the reverse of construction.
        CString_Destruct((ATL.CString*)((nint)p + 120));
        CDialog_Destruct((CDialog*)p);
    }
}
