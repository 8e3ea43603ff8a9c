/*
 * Drives a Profibus slave during a firmware upload by reading and writing its records over the
 * gateway. Initialization must run in the order given: defaults first, because the transmission
 * set-up copies the poll interval at 8 and the address at 100 into its factory. The uploader's
 * state sits at fixed offsets: retry count at 4, poll interval at 8, event at 12, transmission
 * pointer at 56, logger at 92, FC2 address at 100 and the last valid address at 101. The wait
 * methods probe repeatedly with FirmwareUpload_IsReachable, which reads record (0, 0) and signals
 * the event when it matches the address at 100.
 */
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module
{
    public static void FirmwareUpload_Initialize(FirmwareUpload* p)
    {
        FirmwareUpload_InitDefaults(p);
        FirmwareUpload_InitEvent(p);
        FirmwareUpload_InitLogger(p);
        FirmwareUpload_InitTransmission(p);
    }

    public static void FirmwareUpload_Finish(FirmwareUpload* p)
    {
        // One last probe with the poll interval as timeout, then the slave and the transmission
        // are closed.
        FirmwareUpload_IsReachable(p, 1, (uint)(*(int*)((nint)p + 8)));
        FirmwareUpload_CloseConnection(p);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool FirmwareUpload_WaitForSlave(FirmwareUpload* p, int iTimeout, bool* pbReachableInKernelMode)
    {
        int interval = *(int*)((nint)p + 8);
        // Probe rounds are timeout / interval, plus one because the loop includes both ends: 1000
        // ms at 200 ms gives 6 rounds, each with up to two probes.
        int attempts = iTimeout / interval;
        byte address = *(byte*)((nint)p + 100);
        if (pbReachableInKernelMode != null)
        {
            *pbReachableInKernelMode = false;
        }
        for (int attempt = 0; attempt <= attempts; attempt++)
        {
            bool reachable = FirmwareUpload_IsReachable(p, 1, (uint)interval);
            if (reachable)
            {
                return reachable;
            }
            *(byte*)((nint)p + 100) = 254;
            // The address at 100 is set to 254 for the kernel-mode probe and put back afterwards,
            // so a failed round leaves it as it was.
            bool reachableInKernelMode = FirmwareUpload_IsReachableInKernelMode(p, 1, (uint)interval);
            if (reachableInKernelMode)
            {
                if (pbReachableInKernelMode != null)
                {
                    *pbReachableInKernelMode = reachableInKernelMode;
                }
                return reachableInKernelMode;
            }
            *(byte*)((nint)p + 100) = address;
            // Only 1 to 239 and 255 count as valid; those are copied to 101.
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
            bool reachable = FirmwareUpload_IsReachable(p, 1, (uint)interval);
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

    public static void FirmwareUpload_Log(FirmwareUpload* p, ATL.CString* log_i)
    {
        VALBEMEXLogger_Log((VALBEMEXLogger*)((nint)p + 92), CSimpleString_GetString((ATL.CSimpleString*)log_i));
    }

    public static void FirmwareUpload_ChangeSlaveAddress(FirmwareUpload* p, byte ucNewProfiSlaveAddress)
    {
        // The transmission pointer is passed as the int stored at 56; the new address goes to its
        // offset 64, which the record reads use.
        ProfibusDPAsyncTransmission_SetSlaveAddress(*(int*)((nint)p + 56), ucNewProfiSlaveAddress);
    }

    public static void FirmwareUpload_SetFC2Address(FirmwareUpload* p, byte byFC2Address)
    {
        *(byte*)((nint)p + 100) = byFC2Address;
        // Same rule as in WaitForSlave: 0 and 240 to 254 change 100 but leave the last valid
        // address at 101 unchanged.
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
        FirmwareUpload_SetTransmissionConnectionId(p, uiCID);
    }

    public static void FirmwareUpload_SetContentEstablishRetry(FirmwareUpload* p, int iSetContentEstablishRetry_i)
    {
        *(int*)((nint)p + 4) = iSetContentEstablishRetry_i;
    }

    /// <summary>
    /// Defaults: three tries to open the connection, and a poll interval of 200 ms.
    /// </summary>
    public static void FirmwareUpload_InitDefaults(FirmwareUpload* p)
    {
        *(int*)((nint)p + 4) = 3;
        *(int*)((nint)p + 8) = 200;
    }

    public static void FirmwareUpload_InitEvent(FirmwareUpload* p)
    {
        VALBEMEXAutoResetEvent_Construct((VALBEMEXAutoResetEvent*)((nint)p + 12), false);
    }

    public static void FirmwareUpload_InitLogger(FirmwareUpload* p)
    {
        VALBEMEXLogger_Construct((VALBEMEXLogger*)((nint)p + 92));
    }

    /// <summary>
    /// Creates the uploader's transmission at offset 56 through the DP async factory, whose four
    /// settings are the gateway, the poll interval, the slave address and the connection ID, and
    /// opens it.
    /// </summary>
    public static void FirmwareUpload_InitTransmission(FirmwareUpload* p)
    {
        ProfiBusInterface_BihlUndWiedemann* gateway = ProfiBusGateway_GetInstance();
        VALBEMEXProfibusDPAsyncTransmissionFactory* factory = (VALBEMEXProfibusDPAsyncTransmissionFactory*)@new(20u);
        *(int*)((nint)factory + 4) = (int)gateway;
        *(int*)((nint)factory + 8) = *(int*)((nint)p + 8);
        *(byte*)((nint)factory + 12) = *(byte*)((nint)p + 100);
        *(int*)((nint)factory + 16) = *(int*)((nint)gateway + 1600);
        // The uploader itself is passed as the receiver and no telegram factory is given.
        VALBEMEXTransmission* transmission = ProfibusDPAsyncTransmissionFactory_Create(factory, (ISWFReceiver*)p, null);
        // The factory only carries the settings into the constructor, so it is freed right after.
        delete(factory);
        *(int*)((nint)p + 56) = (int)transmission;
        ProfibusDPAsyncTransmission_Open((VALBEMEXProfibusDPAsyncTransmission*)transmission);
    }

    /// <summary>
    /// Reads record (slot, index) of the slave that the transmission talks to, over the gateway's
    /// connection, and returns how many bytes came.
    /// </summary>
    public static uint FirmwareUpload_ReadRecord(FirmwareUpload* p, byte slot, byte index, uint length, byte* data)
    {
        nint transmission = *(int*)((nint)p + 56);
        // The gateway pointer is at 56 of the transmission and the slave address at 64, the places
        // ProfibusDPAsyncTransmission_Construct stored them.
        return ProfiBusGateway_ReadAsyncChannel((ProfiBusInterface_BihlUndWiedemann*)(*(int*)(transmission + 56)), *(byte*)(transmission + 64), slot, index, length, data);
    }

    public static uint FirmwareUpload_WriteRecord(FirmwareUpload* p, byte slot, byte index, uint length, byte* data)
    {
        nint transmission = *(int*)((nint)p + 56);
        return ProfiBusGateway_WriteAsyncChannel((ProfiBusInterface_BihlUndWiedemann*)(*(int*)(transmission + 56)), *(byte*)(transmission + 64), slot, index, length, data);
    }

    /// <summary>
    /// Probes the slave: resolves the transmission's station onto the connection and reads its
    /// record (0, 0), the FC2 address. The event is set when that equals the address at 100; the
    /// answer is whether the reply and the event come within the timeout.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool FirmwareUpload_IsReachable(FirmwareUpload* p, int tries, uint timeout)
    {
        nint transmission = *(int*)((nint)p + 56);
        ProfiBusInterface_BihlUndWiedemann* gateway = (ProfiBusInterface_BihlUndWiedemann*)(*(int*)(transmission + 56));
        byte* record = stackalloc byte[255];
        for (int attempt = 0; attempt < tries; attempt++)
        {
            // Each try resolves the address and reads one byte; a match with 100 signals the event
            // and stops the tries.
            if (ProfiBusGateway_ResolveAddress(gateway, *(byte*)(transmission + 64)) && FirmwareUpload_ReadRecord(p, 0, 0, 1u, record) == 1u && *record == *(byte*)((nint)p + 100))
            {
                VALBEMEXEvent_Set((VALBEMEXEvent*)((nint)p + 12));
                break;
            }
        }
        // Both waits use the same timeout, so a call can take up to twice that long.
        return ProfibusDPAsyncTransmission_WaitForReply((VALBEMEXProfibusDPAsyncTransmission*)transmission, timeout) && FirmwareUpload_WaitForEvent(p, timeout);
    }

    /// <summary>
    /// The kernel-mode probe asks the same of the address that the caller set at 100.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool FirmwareUpload_IsReachableInKernelMode(FirmwareUpload* p, int tries, uint timeout)
    {
        return FirmwareUpload_IsReachable(p, tries, timeout);
    }

    /// <summary>
    /// After the last probe: closes the slave on the gateway and the transmission.
    /// </summary>
    public static void FirmwareUpload_CloseConnection(FirmwareUpload* p)
    {
        nint transmission = *(int*)((nint)p + 56);
        ProfiBusGateway_CloseSlave((ProfiBusInterface_BihlUndWiedemann*)(*(int*)(transmission + 56)), *(byte*)(transmission + 64));
        ProfibusDPAsyncTransmission_Close((VALBEMEXProfibusDPAsyncTransmission*)transmission);
    }

    /// <summary>
    /// The transmission at this address now talks to the station ucAddress.
    /// </summary>
    public static void ProfibusDPAsyncTransmission_SetSlaveAddress(int transmission, byte ucAddress)
    {
        *(byte*)((nint)transmission + 64) = ucAddress;
    }

    public static void FirmwareUpload_SetTransmissionConnectionId(FirmwareUpload* p, uint uiCID)
    {
        *(int*)((nint)(*(int*)((nint)p + 56)) + 68) = (int)uiCID;
    }
}
