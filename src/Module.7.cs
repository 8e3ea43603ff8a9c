using System;

internal unsafe partial class Module
{
    public static byte VALBEMEXBrightnessModifierDlg_GetBrightness(VALBEMEXBrightnessModifierDlg* p)
    {
        return *(byte*)((nint)p + 372);
    }

    public static void VALBEMEXBrightnessModifierDlg_DoDataExchange(VALBEMEXBrightnessModifierDlg* p, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1029, (CWnd*)((nint)p + 116));
        DDX_Control(pDX, 1050, (CWnd*)((nint)p + 284));
    }

    public static int CSliderCtrl_GetPos(CSliderCtrl* p)
    {
        // 1024 is TBM_GETPOS, the current slider position.
        return SendMessageA((HWND__*)(*(int*)((nint)p + 32)), 1024u, 0u, 0);
    }
}
