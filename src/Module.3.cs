using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module
{
    /// <summary>
    /// The four setup steps run in this fixed order.
    /// </summary>
    public static void FirmwareUpload_Initialize(FirmwareUpload* p)
    {
        ait(p);
        aiy(p);
        aje(p);
        aiz(p);
    }

    public static void FirmwareUpload_Finish(FirmwareUpload* p)
    {
        aiv(p, 1, (uint)(*(int*)((nint)p + 8)));
        aiu(p);
    }

    /// <summary>
    /// Polls the slave once per interval for up to iTimeout. With iTimeout 1000 and interval 200
    /// that gives 1000 / 200 + 1 = 6 tries, each trying the normal address and then the kernel-mode
    /// address.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool FirmwareUpload_WaitForSlave(FirmwareUpload* p, int iTimeout, bool* pbReachableInKernelMode)
    {
        int interval = *(int*)((nint)p + 8);
        // The interval at offset 8 must not be zero, or this division fails.
        int attempts = iTimeout / interval;
        byte address = *(byte*)((nint)p + 100);
        if (pbReachableInKernelMode != null)
        {
            *pbReachableInKernelMode = false;
        }
        for (int attempt = 0; attempt <= attempts; attempt++)
        {
            bool reachable = aiv(p, 1, (uint)interval);
            if (reachable)
            {
                return reachable;
            }
            *(byte*)((nint)p + 100) = 254;
            bool reachableInKernelMode = aix(p, 1, (uint)interval);
            if (reachableInKernelMode)
            {
                if (pbReachableInKernelMode != null)
                {
                    *pbReachableInKernelMode = reachableInKernelMode;
                }
                return reachableInKernelMode;
            }
            *(byte*)((nint)p + 100) = address;
            // Only addresses 1 to 239 or 255 are copied to the secondary field at offset 101;
            // others leave it as it was.
            if (address > 0u && address < 240u || address == 255)
            {
                *(byte*)((nint)p + 101) = address;
            }
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool FirmwareUpload_WaitForConnection(FirmwareUpload* p, int iTimeout)
    {
        int interval = *(int*)((nint)p + 8);
        int attempts = iTimeout / interval;
        for (int attempt = 0; attempt <= attempts; attempt++)
        {
            bool reachable = aiv(p, 1, (uint)interval);
            if (reachable)
            {
                return reachable;
            }
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool FirmwareUpload_WaitForEvent(FirmwareUpload* p, uint timeout_i)
    {
        return VALBEMEXEvent_Wait((VALBEMEXEvent*)((nint)p + 12), timeout_i);
    }

    public static void FirmwareUpload_Log(FirmwareUpload* p, ATL.at* log_i)
    {
        VALBEMEXLogger_Log((VALBEMEXLogger*)((nint)p + 92), CSimpleString_GetString((ATL.dj*)log_i));
    }

    public static void FirmwareUpload_ChangeSlaveAddress(FirmwareUpload* p, byte ucNewProfiSlaveAddress)
    {
        aur(*(int*)((nint)p + 56), ucNewProfiSlaveAddress);
    }

    public static void FirmwareUpload_SetFC2Address(FirmwareUpload* p, byte byFC2Address)
    {
        *(byte*)((nint)p + 100) = byFC2Address;
        // The same address rule as in WaitForSlave: offset 101 keeps the last address that was 1
        // to 239 or 255.
        if (byFC2Address > 0u && byFC2Address < 240u || byFC2Address == 255)
        {
            *(byte*)((nint)p + 101) = byFC2Address;
        }
    }

    public static byte FirmwareUpload_GetFC2Address(FirmwareUpload* p)
    {
        return *(byte*)((nint)p + 100);
    }

    public static void FirmwareUpload_SetConnectionId(FirmwareUpload* p, uint uiCID)
    {
        ajz(p, uiCID);
    }

    public static void FirmwareUpload_SetContentEstablishRetry(FirmwareUpload* p, int iSetContentEstablishRetry_i)
    {
        *(int*)((nint)p + 4) = iSetContentEstablishRetry_i;
    }
}
