internal unsafe partial class Module
{
    public static void LanreLixApp_Cleanup(LanreLixApp* p)
    {
        CWinApp_Cleanup((CWinApp*)p);
    }
}
