/*
 * Talks to Profibus slaves through the DP driver, one gateway object created on first use and
 * shared through profibusInterface. Synchronous calls test only the low 16 bits of the driver's
 * result and keep the full code at 1580. Asynchronous requests are built in the block at 1604 and
 * sent with DPESendRequest; when the driver posts message 1025 to the main dialog,
 * ProfiBusGateway_ProcessResult reads the result at 1888 and sets state words at 2164 (address),
 * 2168 (read), 2172 (write) and 2176 (request) to 1 for done or 2 for failed. Each asynchronous
 * method clears its state word, sends, then polls it every 10 ms for about one second.
 */
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module
{
    public static ProfiBusInterface_BihlUndWiedemann* ProfiBusGateway_GetInstance()
    {
        if (profibusInterface == null)
        {
            // 2180 bytes covers the fields up to the request-state word at 2176.
            ProfiBusInterface_BihlUndWiedemann* memory = (ProfiBusInterface_BihlUndWiedemann*)@new(2180u);
            bool constructed = false;
            ProfiBusInterface_BihlUndWiedemann* instance;
            try
            {
                if (memory != null)
                {
                    instance = ProfiBusGateway_Construct(memory);
                }
                else
                {
                    instance = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    delete(memory);
                }
            }
            // Stored under the shared profibusInterface pointer, so ProfiBusInterface_GetInstance
            // returns this same object once it exists.
            profibusInterface = (AbstractProfibusInterface*)instance;
        }
        return (ProfiBusInterface_BihlUndWiedemann*)profibusInterface;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ProfiBusGateway_Exit(ProfiBusInterface_BihlUndWiedemann* p)
    {
        return DPExit() == 0u;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ProfiBusGateway_CloseSlave(ProfiBusInterface_BihlUndWiedemann* p, byte ucSlaveAddress)
    {
        byte attempts = 0;
        *(int*)((nint)p + 2168) = 0;
        // Every driver call stores its full code at 1580; only the low 16 bits decide failure, so
        // a code of 0x10000 still counts as success.
        uint error = DPCloseSlave(ucSlaveAddress);
        *(int*)((nint)p + 1580) = (int)error;
        if ((error & 65535u) != 0u)
        {
            return false;
        }
        while (true)
        {
            SleepEx(10u, 0);
            attempts = (byte)(attempts + 1u);
            // The byte counter ends the wait with false after the 101st sleep of 10 ms, about one
            // second.
            if (attempts > 100u)
            {
                return false;
            }
            if (*(int*)((nint)p + 2168) != 0)
            {
                break;
            }
        }
        // Only 1 means done; 2 means the request failed.
        return *(int*)((nint)p + 2168) == 1;
    }

    public static uint ProfiBusGateway_ReadData_FromSlave(ProfiBusInterface_BihlUndWiedemann* p, byte ucSlaveAddress, byte* pReadData)
    {
        uint error = DPReadSlaveData(ucSlaveAddress, (DP_DATA*)((nint)p + 268), 1);
        *(int*)((nint)p + 1580) = (int)error;
        if ((error & 65535u) != 0u)
        {
            return 0u;
        }
        byte* input = (byte*)((nint)p + 1047);
        // Copies as many bytes as the input length byte at 1046 says, up to 255, so pReadData must
        // hold that many.
        for (int i = 0; (uint)i < *(byte*)((nint)p + 1046); i++)
        {
            *pReadData = input[i];
            pReadData++;
        }
        return *(byte*)((nint)p + 1046);
    }

    public static uint ProfiBusGateway_WriteData_ToSlave(ProfiBusInterface_BihlUndWiedemann* p, byte ucSlaveAddress, uint uiNubmerOfBytes, byte* pData)
    {
        // The block is read first so the output length at 789 is current before the output bytes
        // are written.
        uint error = DPReadSlaveData(ucSlaveAddress, (DP_DATA*)((nint)p + 268), 1);
        *(int*)((nint)p + 1580) = (int)error;
        if ((error & 65535u) != 0u)
        {
            return 0u;
        }
        byte outputLength = *(byte*)((nint)p + 789);
        // Longer data is cut to the slave's output size: 10 bytes against an output length of 4
        // writes and returns 4.
        if (uiNubmerOfBytes > outputLength)
        {
            uiNubmerOfBytes = outputLength;
        }
        byte* output = (byte*)((nint)p + 790);
        for (int i = 0; (uint)i < uiNubmerOfBytes; i++)
        {
            output[i] = *pData;
            pData++;
        }
        // Writes the whole DP_DATA block back; the count is returned only when this succeeds.
        error = DPWriteSlaveData(ucSlaveAddress, (DP_DATA*)((nint)p + 268));
        *(int*)((nint)p + 1580) = (int)error;
        if ((error & 65535u) == 0u)
        {
            return uiNubmerOfBytes;
        }
        return 0u;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ProfiBusGateway_ProcessResult(ProfiBusInterface_BihlUndWiedemann* p)
    {
        int* result = (int*)((nint)p + 1888);
        if (DPEReadResult((DPE_RESULT_INFO*)result) != 0u)
        {
            return false;
        }
        int* addressState = (int*)((nint)p + 2164);
        int* readState = (int*)((nint)p + 2168);
        int* writeState = (int*)((nint)p + 2172);
        int* requestState = (int*)((nint)p + 2176);
        // Codes 0 and 1 finish an address request, 2 and 3 a read, 4 and 5 a write, 6 another
        // success; 7, 9, 20 and 21 fail the request; 10 to 12 fail read and write together.
        // Unknown codes change no state and still return true.
        switch (*result)
        {
            case 0:
                *addressState = 1;
                *requestState = 1;
                break;
            case 1:
                *addressState = 2;
                *requestState = 2;
                break;
            case 2:
                *readState = 1;
                *requestState = 1;
                break;
            case 3:
                *readState = 2;
                *requestState = 2;
                break;
            case 4:
                *writeState = 1;
                *requestState = 1;
                break;
            case 5:
                *writeState = 2;
                *requestState = 2;
                break;
            case 6:
                *requestState = 1;
                break;
            case 7:
            case 9:
            case 20:
            case 21:
                *requestState = 2;
                break;
            case 10:
            case 11:
            case 12:
                *readState = 2;
                *writeState = 2;
                *requestState = 2;
                break;
        }
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ProfiBusGateway_OpenSlave(ProfiBusInterface_BihlUndWiedemann* p, byte ucSlaveAddress)
    {
        // The new connection ID lands at 1600, where the request builders and FirmwareUpload read
        // it.
        uint error = DPECreateConnection((uint*)((nint)p + 1600));
        *(int*)((nint)p + 1580) = (int)error;
        return (error & 65535u) == 0u;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ProfiBusGateway_ResolveAddress(ProfiBusInterface_BihlUndWiedemann* p, byte ucSlaveAddress)
    {
        uint attempts = 0u;
        // Builds a type-2 request in the block at 1604: the connection ID first, then the slave
        // address and the fixed request fields.
        int* request = (int*)((nint)p + 1604);
        *request = *(int*)((nint)p + 1600);
        *(int*)((nint)p + 1608) = 2;
        *(byte*)((nint)p + 1612) = ucSlaveAddress;
        *(int*)((nint)p + 1616) = 55;
        *(byte*)((nint)p + 1620) = 1;
        *(byte*)((nint)p + 1621) = 0;
        *(byte*)((nint)p + 1628) = 0;
        *(byte*)((nint)p + 1629) = 2;
        *(byte*)((nint)p + 1630) = 0;
        *(byte*)((nint)p + 1631) = 2;
        *(int*)((nint)p + 2164) = 0;
        // The address state at 2164 was cleared just before, so only this request's result ends
        // the wait.
        uint error = DPESendRequest((DPE_REQUEST_INFO*)request);
        *(int*)((nint)p + 1580) = (int)error;
        if ((error & 65535u) != 0u)
        {
            return false;
        }
        while (true)
        {
            SleepEx(10u, 0);
            // The post-increment lets 102 sleeps pass before giving up, a little over one second.
            if (attempts++ > 100u)
            {
                return false;
            }
            if (*(int*)((nint)p + 2164) != 0)
            {
                break;
            }
        }
        return *(int*)((nint)p + 2164) == 1;
    }

    public static uint ProfiBusGateway_ReadAsyncChannel(ProfiBusInterface_BihlUndWiedemann* p, byte ucSlaveAddress, byte ucSlot, byte ucIndex, uint uiNumberOfBytes, byte* pAsyncReadData)
    {
        uint attempts = 0u;
        *(int*)((nint)p + 1604) = *(int*)((nint)p + 1600);
        *(int*)((nint)p + 1608) = 4;
        *(byte*)((nint)p + 1612) = ucSlot;
        *(byte*)((nint)p + 1613) = ucIndex;
        *(byte*)((nint)p + 1614) = (byte)uiNumberOfBytes;
        *(int*)((nint)p + 2168) = 0;
        // A type-4 request for slot and index; the byte count is cut to a byte, so 300 would ask
        // for 44.
        uint error = DPESendRequest((DPE_REQUEST_INFO*)((nint)p + 1604));
        *(int*)((nint)p + 1580) = (int)error;
        if ((error & 65535u) != 0u)
        {
            return 0u;
        }
        while (true)
        {
            SleepEx(10u, 0);
            if (attempts++ > 100u)
            {
                return 0u;
            }
            if (*(int*)((nint)p + 2168) != 0)
            {
                break;
            }
        }
        // The result length byte at 1896 decides how much is copied from 1897, not
        // uiNumberOfBytes, so the caller's buffer must hold up to 255 bytes.
        if (*(int*)((nint)p + 2168) == 1)
        {
            byte* data = (byte*)((nint)p + 1897);
            for (int i = 0; i < *(byte*)((nint)p + 1896); i++)
            {
                *pAsyncReadData = data[i];
                pAsyncReadData++;
            }
            return *(byte*)((nint)p + 1896);
        }
        return 0u;
    }

    public static uint ProfiBusGateway_WriteAsyncChannel(ProfiBusInterface_BihlUndWiedemann* p, byte ucSlaveAddress, byte ucSlot, byte ucIndex, uint uiNumberOfBytes, byte* pAsyncWriteData)
    {
        uint attempts = 0u;
        // Clamped to 255, the most the request's length byte can hold.
        if (uiNumberOfBytes > 255u)
        {
            uiNumberOfBytes = 255u;
        }
        *(int*)((nint)p + 1604) = *(int*)((nint)p + 1600);
        *(int*)((nint)p + 1608) = 5;
        *(byte*)((nint)p + 1612) = ucSlot;
        *(byte*)((nint)p + 1613) = ucIndex;
        *(byte*)((nint)p + 1614) = (byte)uiNumberOfBytes;
        // The data to write follows the length byte, from 1615 on.
        byte* data = (byte*)((nint)p + 1615);
        for (int i = 0; (uint)i < uiNumberOfBytes; i++)
        {
            data[i] = *pAsyncWriteData;
            pAsyncWriteData++;
        }
        *(int*)((nint)p + 2172) = 0;
        uint error = DPESendRequest((DPE_REQUEST_INFO*)((nint)p + 1604));
        *(int*)((nint)p + 1580) = (int)error;
        if ((error & 65535u) != 0u)
        {
            return 0u;
        }
        // The result may already have come while the send ran; then the wait is skipped.
        if (*(int*)((nint)p + 2172) == 0)
        {
            while (true)
            {
                SleepEx(10u, 0);
                if (attempts++ > 100u)
                {
                    return 0u;
                }
                if (*(int*)((nint)p + 2172) != 0)
                {
                    break;
                }
            }
        }
        if (*(int*)((nint)p + 2172) == 1)
        {
            // Returns the length byte of the result block, not the count sent.
            return *(byte*)((nint)p + 1896);
        }
        return 0u;
    }

    /// <summary>
    /// Starts the DP driver and its comm thread, which completes the asynchronous requests.
    /// </summary>
    public static ProfiBusInterface_BihlUndWiedemann* ProfiBusGateway_Construct(ProfiBusInterface_BihlUndWiedemann* p)
    {
        DPInit(null, null);
        DPEnableCommThread(1);
        return p;
    }
}
