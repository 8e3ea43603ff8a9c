using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module
{
    public static void SetGetProtocolAddressDialog_DoDataExchange(SetGetProtocolAddressDialog* p, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1041, (CWnd*)((nint)p + 132));
    }

    public static void SetGetProtocolAddressDialog_OnSelChangeProtocol(SetGetProtocolAddressDialog* p)
    {
        // 327 is CB_GETCURSEL on the protocol combo box whose handle is at offset 164.
        aog(p, (uint)SendMessageA((HWND__*)(*(int*)((nint)p + 164)), 327u, 0u, 0));
        aol(p);
    }

    public static int SetGetProtocolAddressDialog_OnInitDialog(SetGetProtocolAddressDialog* p)
    {
        CDialog_OnInitDialog((CDialog*)p);
        aof(p);
        aol(p);
        return 1;
    }

    public static byte SetGetProtocolAddressDialog_ReadProtocolType(SetGetProtocolAddressDialog* p)
    {
        // Maps the combo box index to a protocol code: 0 gives 0, 1 gives 3, 2 gives 4. No
        // selection, or any other index, also gives 0.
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
            case 0:
                valid = true;
                break;
            case 3:
                byte* address = (byte*)((nint)p + 116);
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
                valid = uiProtocolType == 4u;
                break;
        }
        return valid;
    }

    public static void SetGetValueDialog_DoDataExchange(SetGetValueDialog* p, CDataExchange* pDX)
    {
        DDX_Text(pDX, 1038, (ATL.at*)((nint)p + 120));
    }
}
