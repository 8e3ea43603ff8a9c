internal unsafe partial class Module
{
    public static void LanreLixApp_Cleanup(LanreLixApp* p)
    {
        CWinApp_Cleanup((CWinApp*)p);
    }

    /// <summary>
    /// The start: the application runs the main dialog, then cleans up.
    /// </summary>
    public static int Main()
    {
        LanreLixApp* app = (LanreLixApp*)@new((uint)sizeof(LanreLixApp));
        CWinApp_Construct((CWinApp*)app, null);
        LanreLixApp_InitInstance(app);
        LanreLixApp_Cleanup(app);
        delete(app);
        return 0;
    }

    /// <summary>
    /// Runs the main dialog, modal; the application ends when it closes.
    /// </summary>
    public static int LanreLixApp_InitInstance(LanreLixApp* p)
    {
        LanreLixDlg* dialog = (LanreLixDlg*)@new(1096u);
        LanreLixDlg_Construct(dialog, null);
        CDialog_DoModal((CDialog*)dialog);
        LanreLixDlg_Destruct(dialog);
        delete(dialog);
        return 0;
    }
}
