/*
 * Starts the built LanreLix.exe under Mono from the test assembly's folder. It sends one action
 * per line, reads everything printed, and requires exit with code 0 within 60 seconds. The
 * non-empty lines come back for AssertInOrder, which checks that the expected lines appear in
 * order.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// Runs the built program under Mono with typed actions and reads what it prints.
internal static class Program
{
    public static string[] Run(string actions, string slaves = "")
    {
        var start = new ProcessStartInfo("mono", "LanreLix.exe")
        {
            WorkingDirectory = Path.GetDirectoryName(typeof(Module).Assembly.Location),
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        // The list is always set, even when empty, so the program does not inherit a value that
        // GatewayTests set in this process.
        start.EnvironmentVariables["LANRELIX_SLAVES"] = slaves;
        using (Process process = Process.Start(start))
        {
            process.StandardInput.Write(actions.Replace(";", "\n"));
            // Closing input is the end of input, which closes the main dialog.
            process.StandardInput.Close();
            // Output is read to the end before waiting, so a full pipe cannot block the child.
            string output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(60000));
            Assert.Equal(0, process.ExitCode);
            return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    // Each expected line stands in the output, in this order.
    public static void AssertInOrder(string[] output, params string[] expected)
    {
        int at = 0;
        foreach (string line in expected)
        {
            at = Array.IndexOf(output, line, at);
            Assert.True(at >= 0, "missing, or out of order: " + line + "\n" + string.Join("\n", output));
            // The search goes on after the match, so an expected line that repeats needs a later,
            // separate occurrence.
            at++;
        }
    }
}
