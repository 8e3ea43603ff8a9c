/*
 * Implements the modal dialog that uploads a firmware file to the slave through a FirmwareUpload.
 * The caller sets the uploader at offset 124 before DoModal, and control 1035, bound to the member
 * at 132, supplies the file name. On OK the dialog steps its state byte at 116 through open (1),
 * estimation (3), execution (4) and wait for return (8) while it splits the file into 240-byte
 * blocks and writes each as a record. A file that cannot be opened keeps the dialog open;
 * otherwise the result is logged and the dialog closes with IDOK.
 */
using System;
using System.Runtime.CompilerServices;

internal unsafe partial class Module
{
    public static void VALBEMEXUploadFileDlg_DoDataExchange(VALBEMEXUploadFileDlg* p, CDataExchange* pDX)
    {
        // Binds the edit control 1035 that holds the file path.
        DDX_Control(pDX, 1035, (CWnd*)((nint)p + 132));
    }

    public static int VALBEMEXUploadFileDlg_OnInitDialog(VALBEMEXUploadFileDlg* p)
    {
        CDialog_OnInitDialog((CDialog*)p);
        VALBEMEXUploadFileDlg_InitData(p);
        return 1;
    }

    public static void VALBEMEXUploadFileDlg_SetFirmwareUpload(VALBEMEXUploadFileDlg* p, FirmwareUpload* pFirmwareUploader)
    {
        *(int*)((nint)p + 124) = (int)pFirmwareUploader;
    }

    public static int VALBEMEXUploadFileDlg_InitData(VALBEMEXUploadFileDlg* p)
    {
        // Controls 1034, 1031 and 1032 are shown and 1033 hidden at start.
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1034), 1);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1031), 1);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1032), 1);
        CWnd_ShowWindow(CWnd_GetDlgItem((CWnd*)p, 1033), 0);
        return 0;
    }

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

    /// <summary>
    /// Handles no notifications; the result stays 0.
    /// </summary>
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

    private static int uploadFileDlgTable;

    [SpecialName]
    public static VALBEMEXUploadFileDlg* VALBEMEXUploadFileDlg_Construct(VALBEMEXUploadFileDlg* p, CWnd* pParent)
    {
        // Template 134, with the path control at 132 built right after.
        CDialog_Construct((CDialog*)p, 134u, pParent);
        *(int*)p = DialogTable(ref uploadFileDlgTable, VALBEMEXUploadFileDlg_WindowProc, (wnd, pDX) => VALBEMEXUploadFileDlg_DoDataExchange((VALBEMEXUploadFileDlg*)wnd, pDX));
        CWnd_Construct((CWnd*)((nint)p + 132));
        return p;
    }

    public static void VALBEMEXUploadFileDlg_Destruct(VALBEMEXUploadFileDlg* p)
    {
        CDialog_Destruct((CDialog*)p);
    }

    public static int VALBEMEXUploadFileDlg_WindowProc(CWnd* p, uint message, uint wParam, int lParam)
    {
        VALBEMEXUploadFileDlg* dialog = (VALBEMEXUploadFileDlg*)p;
        switch (message)
        {
            // WM_INITDIALOG
            case 272u:
                return VALBEMEXUploadFileDlg_OnInitDialog(dialog);
            // WM_NOTIFY
            case 78u:
                int result = 0;
                VALBEMEXUploadFileDlg_OnNotify(dialog, (tagNMHDR*)lParam, &result);
                // The handler's result, 0 unless it changes it, is the message's return value.
                return result;
            // WM_DESTROY
            case 2u:
                VALBEMEXUploadFileDlg_OnDestroy(dialog);
                break;
            // WM_COMMAND of OK
            case 273u:
                if (wParam == 1u)
                {
                    VALBEMEXUploadFileDlg_OnOK(dialog);
                    return 0;
                }
                break;
        }
        return CWnd_Default(p);
    }

    /// <summary>
    /// Uploads the file named in 1035 through the four states: open it, estimate its blocks of up
    /// to 240 bytes, write each to the slave's record (4, block number), then wait for the slave
    /// to answer again. A file that cannot be opened gets a message box and the dialog stays.
    /// </summary>
    public static void VALBEMEXUploadFileDlg_OnOK(VALBEMEXUploadFileDlg* p)
    {
        FirmwareUpload* upload = (FirmwareUpload*)(*(int*)((nint)p + 124));
        int path = CWnd_GetWindowTextString((CWnd*)((nint)p + 132));
        // 16 bytes for the CFile object, freed after CFile_Destruct below on both paths.
        CFile* file = (CFile*)@new(16u);
        CFile_Construct(file);
        VALBEMEXUploadFileDlg_SetOpenDlgStateOpen(p);
        // 0 is CFile::modeRead.
        bool opened = CFile_Open(file, (sbyte*)path, 0u, null) != 0;
        if (!opened)
        {
            CWnd_MessageBoxText((CWnd*)p, "Cannot open " + new string((sbyte*)path) + ".");
        }
        else
        {
            uint length = (uint)CFile_GetLength(file);
            VALBEMEXUploadFileDlg_SetOpenDlgStateEstimation(p);
            // Rounds up to whole blocks: 1000 bytes give 5 blocks, four of 240 and a last of 40.
            uint blocks = (length + 239u) / 240u;
            VALBEMEXUploadFileDlg_SetOpenDlgStateExecution(p);
            byte* block = stackalloc byte[240];
            uint sent = 0u;
            for (uint i = 0u; i < blocks; i++)
            {
                // The read count is the block length, so the last block is short; sent sums the
                // counts the gateway reports.
                sent += FirmwareUpload_WriteRecord(upload, 4, (byte)i, CFile_Read(file, block, 240u), block);
            }
            VALBEMEXUploadFileDlg_SetOpenDlgStateWaitForReturn(p);
            // After the last block the slave is given up to one second to answer again.
            FirmwareUpload_WaitForConnection(upload, 1000);
            CFile_Close(file);
            int log = CString_FromText("Uploaded " + sent + " of " + length + " bytes in " + blocks + " blocks.");
            FirmwareUpload_Log(upload, (ATL.CString*)&log);
            CString_Destruct((ATL.CString*)&log);
        }
        CFile_Destruct(file);
        delete(file);
        // The path string is released on both paths before the dialog may close.
        CString_Destruct((ATL.CString*)&path);
        if (opened)
        {
            // Only after a successful open does the dialog end; otherwise it stays for another
            // path.
            CDialog_OnOK((CDialog*)p);
        }
    }
}
