/*
 * StartTests runs the whole program with a list of answering slaves. GatewayTests instead calls
 * the gateway, the default interface, the factory and the TCP transmission directly. Those calls
 * share the static profibusInterface, which each test clears before and after so the getter that
 * runs first builds the interface.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

public class StartTests
{
    [Theory]
    [InlineData("3", "Slave 3 answers.")]
    [InlineData("3:254", "Slave 3 answers in kernel mode.")]
    [InlineData("4", "No slave answers at address 3.")]
    public void StartSaysWhetherAndHowTheSlaveAnswers(string slaves, string answer)
    {
        var clock = Stopwatch.StartNew();
        // Slave list "3:254" makes slave 3 answer in kernel mode. "4" leaves address 3 silent.
        string[] output = Program.Run("type 1002 3;click 1001", slaves);
        Program.AssertInOrder(output, answer, "message box: " + answer);
        if (slaves == "4")
        {
            // Six polls, each of the address and of the kernel-mode address, 200 ms apiece.
            Assert.True(clock.ElapsedMilliseconds >= 2400, clock.ElapsedMilliseconds + " ms");
        }
    }
}

// Each of these sets the bus interface that profibusInterface holds, so they run one after another.
public unsafe class GatewayTests
{
    [Fact]
    public void Gateway_WritesCutToTheOutputLengthAndReadsWhatTheSlaveSendsBack()
    {
        // Only slave 12 is listed, so slave 13 gets 0 bytes both ways.
        Environment.SetEnvironmentVariable("LANRELIX_SLAVES", "12");
        Module.profibusInterface = null;
        ProfiBusInterface_BihlUndWiedemann* gateway = Module.ProfiBusGateway_GetInstance();
        byte[] data = Enumerable.Range(1, 40).Select(i => (byte)i).ToArray();
        byte[] read = new byte[255];
        fixed (byte* outputs = data)
        fixed (byte* inputs = read)
        {
            // 40 bytes are offered, but only 32, the output length, are written, and the same 32
            // are read back.
            Assert.Equal(32u, Module.ProfiBusGateway_WriteData_ToSlave(gateway, 12, 40u, outputs));
            Assert.Equal(32u, Module.ProfiBusGateway_ReadData_FromSlave(gateway, 12, inputs));
            Assert.Equal(data.Take(32), read.Take(32));
            Assert.Equal(0u, Module.ProfiBusGateway_WriteData_ToSlave(gateway, 13, 4u, outputs));
            Assert.Equal(0u, Module.ProfiBusGateway_ReadData_FromSlave(gateway, 13, inputs));
        }
        // Clearing the static afterwards keeps the gateway out of the next test.
        Assert.True(Module.ProfiBusGateway_Exit(gateway));
        Module.profibusInterface = null;
    }

    [Fact]
    public void DefaultInterface_WhenItComesFirst_DoesNoBusIOAndRefusesAddressChanges()
    {
        Module.profibusInterface = null;
        ProfiBusInterface* bus = Module.ProfiBusInterface_GetInstance();
        // The default interface came first, so the gateway getter returns that same instance.
        Assert.Equal((nint)bus, (nint)Module.ProfiBusGateway_GetInstance());
        byte data = 9;
        Assert.Equal(0u, Module.ProfiBusInterface_WriteData_ToSlave(bus, 3, 1u, &data));
        Assert.Equal(0u, Module.ProfiBusInterface_ReadData_FromSlave(bus, 3, &data));
        Assert.False(Module.ProfiBusInterface_ChangeAddress(bus, 3, 4));
        Module.profibusInterface = null;
    }

    [Fact]
    public void DPAsyncTransmissionFactory_HandsItsFourSettingsToTheTransmission()
    {
        // The factory's four settings at 4, 8, 12 and 16 land at 56, 60, 64 and 68 of the
        // transmission.
        var factory = (VALBEMEXProfibusDPAsyncTransmissionFactory*)Module.@new(20u);
        *(int*)((nint)factory + 4) = 0x1234;
        *(int*)((nint)factory + 8) = 200;
        *(byte*)((nint)factory + 12) = 9;
        *(int*)((nint)factory + 16) = 5;
        VALBEMEXTransmission* transmission = Module.ProfibusDPAsyncTransmissionFactory_Create(factory, null, null);
        Assert.Equal(0x1234, *(int*)((nint)transmission + 56));
        Assert.Equal(200, *(int*)((nint)transmission + 60));
        Assert.Equal(9, *(byte*)((nint)transmission + 64));
        Assert.Equal(5, *(int*)((nint)transmission + 68));
    }

    [DllImport("libc")]
    private static extern int dup(int fd);

    [DllImport("libc")]
    private static extern int dup2(int fd, int fd2);

    [DllImport("libc")]
    private static extern int open(string path, int flags, int mode);

    [DllImport("libc")]
    private static extern int close(int fd);

    [Fact]
    public void ProfibusViaTCPTransmission_Log_ReachesItsLogger()
    {
        var transmission = (VALBEMEXProfibusViaTCPTransmission*)Module.@new(28u);
        Module.ProfibusViaTCPTransmission_Construct(transmission, null, null);
        int text = Module.CString_FromText("sent 12 bytes");
        string path = Path.GetTempFileName();
        // The logger prints to standard output: it goes to a file for the call.
        int saved = dup(1), file = open(path, 1 | 64 | 512, 384);
        dup2(file, 1);
        Module.ProfibusViaTCPTransmission_Log(transmission, (ATL.CString*)&text);
        dup2(saved, 1);
        close(file);
        close(saved);
        // The logger adds a newline after the text.
        Assert.Contains("sent 12 bytes\n", File.ReadAllText(path));
        File.Delete(path);
    }
}
