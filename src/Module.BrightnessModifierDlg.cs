/*
 * Implements a modal dialog that edits one brightness byte with a slider. The caller stores the
 * starting value at offset 372 before showing the dialog, OnInitDialog sets the slider's range to
 * 0..255 and its position to that byte, and OnOK copies the slider's position back into the same
 * byte before the dialog closes. The window procedure routes WM_INITDIALOG and the OK command to
 * these handlers and leaves everything else to default processing.
 */
using System;
using System.Runtime.CompilerServices;

internal unsafe partial class Module
{
    public static byte VALBEMEXBrightnessModifierDlg_GetBrightness(VALBEMEXBrightnessModifierDlg* p)
    {
        // Valid after OnOK; before that it still holds whatever the caller put there.
        return *(byte*)((nint)p + 372);
    }

    public static void VALBEMEXBrightnessModifierDlg_DoDataExchange(VALBEMEXBrightnessModifierDlg* p, CDataExchange* pDX)
    {
        // Binds the slider 1029 to the member at 116 and control 1050 to the member at 284; the
        // slider's window handle is then at 116 + 32 = 148.
        DDX_Control(pDX, 1029, (CWnd*)((nint)p + 116));
        DDX_Control(pDX, 1050, (CWnd*)((nint)p + 284));
    }

    public static int CSliderCtrl_GetPos(CSliderCtrl* p)
    {
        // 1024 is TBM_GETPOS; the slider's window handle is read from offset 32 of the control.
        return SendMessageA((HWND__*)(*(int*)((nint)p + 32)), 1024u, 0u, 0);
    }

    private static int brightnessDlgTable;

    [SpecialName]
    public static VALBEMEXBrightnessModifierDlg* VALBEMEXBrightnessModifierDlg_Construct(VALBEMEXBrightnessModifierDlg* p, CWnd* pParent)
    {
        // Template 133; the word at offset 0 then gets the table that DialogTable returns for this
        // dialog's WindowProc and DoDataExchange.
        CDialog_Construct((CDialog*)p, 133u, pParent);
        *(int*)p = DialogTable(ref brightnessDlgTable, VALBEMEXBrightnessModifierDlg_WindowProc, (wnd, pDX) => VALBEMEXBrightnessModifierDlg_DoDataExchange((VALBEMEXBrightnessModifierDlg*)wnd, pDX));
        CWnd_Construct((CWnd*)((nint)p + 116));
        CWnd_Construct((CWnd*)((nint)p + 284));
        return p;
    }

    public static void VALBEMEXBrightnessModifierDlg_Destruct(VALBEMEXBrightnessModifierDlg* p)
    {
        CDialog_Destruct((CDialog*)p);
    }

    public static int VALBEMEXBrightnessModifierDlg_WindowProc(CWnd* p, uint message, uint wParam, int lParam)
    {
        VALBEMEXBrightnessModifierDlg* dialog = (VALBEMEXBrightnessModifierDlg*)p;
        // WM_INITDIALOG
        if (message == 272u)
        {
            return VALBEMEXBrightnessModifierDlg_OnInitDialog(dialog);
        }
        // WM_COMMAND of OK
        if (message == 273u && wParam == 1u)
        {
            VALBEMEXBrightnessModifierDlg_OnOK(dialog);
            return 0;
        }
        return CWnd_Default(p);
    }

    /// <summary>
    /// The slider 1029 runs from 0 to 255 and starts at the brightness that the caller put at 372.
    /// </summary>
    public static int VALBEMEXBrightnessModifierDlg_OnInitDialog(VALBEMEXBrightnessModifierDlg* p)
    {
        CDialog_OnInitDialog((CDialog*)p);
        // Range 0 to 255 matches the byte stored at 372; no redraw here, because the position
        // message that follows redraws.
        CSliderCtrl_SetRange((CSliderCtrl*)((nint)p + 116), 0, 255, 0);
        // 1029 is TBM_SETPOS, with redraw.
        SendMessageA((HWND__*)(*(int*)((nint)p + 148)), 1029u, 1u, *(byte*)((nint)p + 372));
        return 1;
    }

    public static void VALBEMEXBrightnessModifierDlg_OnOK(VALBEMEXBrightnessModifierDlg* p)
    {
        *(byte*)((nint)p + 372) = (byte)CSliderCtrl_GetPos((CSliderCtrl*)((nint)p + 116));
        // The base handler runs after the position is saved, so the dialog ends with IDOK and the
        // caller reads the new value.
        CDialog_OnOK((CDialog*)p);
    }
}
