using System;

internal unsafe partial class Module
{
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
        // ara runs after the 256 and 592 controls have their visibility set and before the per-ID
        // visibility changes.
        ara(p);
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
        ara(p);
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
        // The byte at offset 128 chooses which action the Start button runs, asb or asf.
        if (*(byte*)((nint)p + 128) == 0)
        {
            asb(p);
        }
        else
        {
            asf(p);
        }
    }

    public static byte LanreLixDlg_GetProfibusAddress(LanreLixDlg* p)
    {
        return aig(*(int*)((nint)p + 160));
    }

    public static void LanreLixDlg_OnButtonUpload(LanreLixDlg* p)
    {
        aso(p);
    }

    /// <summary>
    /// The first timer tick runs aqx exactly once, guarded by the static aay flag. Every tick still
    /// goes to default processing.
    /// </summary>
    public static void LanreLixDlg_OnTimer(LanreLixDlg* p, uint nIDEvent)
    {
        if (!aay)
        {
            aay = true;
            aqx(p);
        }
        CWnd_Default((CWnd*)p);
    }
}
