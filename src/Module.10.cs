using System;

internal unsafe partial class Module
{
    public static void VALBEMEXUploadFileDlg_DoDataExchange(VALBEMEXUploadFileDlg* p, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1035, (CWnd*)((nint)p + 132));
    }

    public static int VALBEMEXUploadFileDlg_OnInitDialog(VALBEMEXUploadFileDlg* p)
    {
        CDialog_OnInitDialog((CDialog*)p);
        avo(p);
        return 1;
    }

    public static void VALBEMEXUploadFileDlg_SetFirmwareUpload(VALBEMEXUploadFileDlg* p, FirmwareUpload* pFirmwareUploader)
    {
        *(int*)((nint)p + 124) = (int)pFirmwareUploader;
    }

    public static int VALBEMEXUploadFileDlg_InitData(VALBEMEXUploadFileDlg* p)
    {
        // Shows the first three controls and hides 1033 as the starting state; always returns 0.
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1034), 1);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1031), 1);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1032), 1);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1033), 0);
        return 0;
    }

    /// <summary>
    /// State codes at offset 116: open is 1, estimation 3, execution 4, and waiting for return 8.
    /// </summary>
    public static void VALBEMEXUploadFileDlg_SetOpenDlgStateOpen(VALBEMEXUploadFileDlg* p)
    {
        *(byte*)((nint)p + 116) = 1;
    }

    public static void VALBEMEXUploadFileDlg_SetOpenDlgStateWaitForReturn(VALBEMEXUploadFileDlg* p)
    {
        *(byte*)((nint)p + 116) = 8;
    }

    public static void VALBEMEXUploadFileDlg_SetOpenDlgStateEstimation(VALBEMEXUploadFileDlg* p)
    {
        *(byte*)((nint)p + 116) = 3;
    }

    public static void VALBEMEXUploadFileDlg_OnNotify(VALBEMEXUploadFileDlg* p, tagNMHDR* pNMHDR, int* pResult)
    {
    }

    public static void VALBEMEXUploadFileDlg_SetOpenDlgStateExecution(VALBEMEXUploadFileDlg* p)
    {
        *(byte*)((nint)p + 116) = 4;
    }

    public static void VALBEMEXUploadFileDlg_OnDestroy(VALBEMEXUploadFileDlg* p)
    {
    }
}
