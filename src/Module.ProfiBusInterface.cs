using System.Runtime.InteropServices;

internal unsafe partial class Module
{
    /// <summary>
    /// Singleton shared in profibusInterface with ProfiBusGateway_GetInstance. Whichever is called
    /// first decides the concrete type, and the other getter then returns that object under its own
    /// cast.
    /// </summary>
    public static ProfiBusInterface* ProfiBusInterface_GetInstance()
    {
        if (profibusInterface == null)
        {
            // 336 bytes is the object size that ProfiBusInterface_Construct constructs.
            ProfiBusInterface* memory = (ProfiBusInterface*)@new(336u);
            bool constructed = false;
            ProfiBusInterface* instance;
            try
            {
                if (memory != null)
                {
                    instance = ProfiBusInterface_Construct(memory);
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
            profibusInterface = (AbstractProfibusInterface*)instance;
        }
        return (ProfiBusInterface*)profibusInterface;
    }

    /// <summary>
    /// This default interface does no bus I/O; reads and writes report 0 bytes.
    /// </summary>
    public static uint ProfiBusInterface_ReadData_FromSlave(ProfiBusInterface* p, byte ucSlaveAddress, byte* pReadData)
    {
        return 0u;
    }

    public static uint ProfiBusInterface_WriteData_ToSlave(ProfiBusInterface* p, byte ucSlaveAddress, uint uiNubmerOfBytes, byte* pData)
    {
        return 0u;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ProfiBusInterface_OpenSlave(ProfiBusInterface* p, byte ucSlaveAddress)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ProfiBusInterface_ChangeAddress(ProfiBusInterface* p, byte ucSlaveAddress, byte ucNewSlaveAddress)
    {
        // Address change is not supported by this interface and always reports failure.
        return false;
    }

    /// <summary>
    /// The default interface has no state of its own to set.
    /// </summary>
    public static ProfiBusInterface* ProfiBusInterface_Construct(ProfiBusInterface* p)
    {
        return p;
    }
}
