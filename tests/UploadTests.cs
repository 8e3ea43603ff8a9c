/*
 * Drives the whole program with slave 3 answering. One test uploads a temporary file through
 * dialog 134. The other sends settings through dialogs 131, 132 and 133 and then reads them back
 * in later rounds.
 */
using System.IO;
using System.Linq;
using Xunit;

public class UploadTests
{
    [Fact]
    public void UploadSendsTheFileInBlocksAndRefusesAMissingFile()
    {
        string path = Path.GetTempFileName();
        File.WriteAllBytes(path, Enumerable.Range(0, 500).Select(i => (byte)i).ToArray());
        // The missing path only brings a message box, and dialog 134 stays open for the real path.
        string[] output = Program.Run("type 1002 3;click 1001;click 1004;type 1035 " + path + ".missing;click 1;type 1035 " + path + ";click 1", "3");
        File.Delete(path);
        Program.AssertInOrder(output,
            "dialog 134 opened",
            "message box: Cannot open " + path + ".missing.",
            "Uploaded 500 of 500 bytes in 3 blocks.",
            "dialog 134 closed (1)");
        // Only the good path leads to an upload.
        Assert.Single(output, line => line.StartsWith("Uploaded"));
    }

    [Fact]
    public void SettingsRoundWritesEachRecordAndReadsItBack()
    {
        // The first round sets protocol 1, is refused the address 0.0.0.0.0.0, then takes
        // 10.0.0.1.2.3, hello and 77. The next round confirms that each value was kept, and the
        // last cancels dialog 131.
        string[] output = Program.Run(
            "type 1002 3;click 1001;click 1012;click 1001;" +
            "select 1041 1;type 1042 0.0.0.0.0.0;click 1;type 1042 10.0.0.1.2.3;click 1;" +
            "type 1038 hello;click 1;slide 1029 77;click 1;" +
            "click 1001;click 1;click 1;click 1;" +
            "click 1001;click 2", "3");
        Program.AssertInOrder(output,
            "dialog 131 opened", "131/1042 disabled", "131/1041 selected 1 \"Protocol 3\"", "131/1042 enabled",
            "message box: The address does not fit protocol 3.",
            "131/1042 text \"10.0.0.1.2.3\"", "dialog 131 closed (1)",
            "dialog 132 opened", "132/1038 text \"hello\"", "dialog 132 closed (1)",
            "dialog 133 opened", "133/1029 position 77", "dialog 133 closed (1)",
            "dialog 131 opened", "131/1042 text \"10.0.0.1.2.3\"", "131/1041 selected 1 \"Protocol 3\"",
            "dialog 132 opened", "132/1038 text \"hello\"",
            "dialog 133 opened", "133/1029 position 77",
            "dialog 131 opened", "dialog 131 closed (2)");
        // Cancel stopped the third round before the value dialog.
        Assert.Equal(2, output.Count(line => line == "dialog 132 opened"));
    }
}
