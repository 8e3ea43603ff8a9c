/*
 * Runs the whole program with scripted input and checks the lines it prints. These lines report
 * dialogs opening and closing with their result codes, and controls shown or hidden, written as
 * dialog/control.
 */
using System;
using Xunit;

public class DialogTests
{
    [Fact]
    public void StartsInTheFirmwareViewAndClosesAtTheEndOfInput()
    {
        // With no input, the end of input itself closes dialog 102 with result 2.
        string[] output = Program.Run("");
        Assert.Equal("dialog 102 opened", output[0]);
        Program.AssertInOrder(output, "102/1010 hidden", "102/1041 hidden", "102/1026 hidden");
        Assert.Equal("dialog 102 closed (2)", output[output.Length - 1]);
    }

    [Fact]
    public void ViewsShowAndHideTheirControlsAndStartFollowsTheView()
    {
        // 1012 and 1011 switch between two views, each of which shows one set of controls and
        // hides the other. Start then opens dialog 131 for the view chosen last.
        string[] output = Program.Run("click 1012;click 1011;click 1012;click 1001");
        Program.AssertInOrder(output,
            "102/1003 hidden", "102/1010 shown", "102/1018 shown", "102/1014 shown",
            "102/1008 hidden", "102/1007 hidden", "102/1006 hidden",
            "102/1003 shown", "102/1010 hidden", "102/1018 hidden", "102/1014 hidden",
            "102/1008 shown", "102/1007 shown", "102/1006 shown",
            "102/1003 hidden",
            "dialog 131 opened");
        // Control 1002, the address field, stays visible through every switch.
        Assert.DoesNotContain("102/1002 hidden", output);
    }

    [Fact]
    public void AboutBoxOpensAndClosesOverTheMainDialog()
    {
        // Menu 16 opens the about box, its button 1 closes it, and menu 17 closes the main dialog.
        string[] output = Program.Run("menu 16;click 1;menu 17");
        Program.AssertInOrder(output, "dialog 100 opened", "dialog 100 closed (1)", "dialog 102 closed (2)");
        Assert.Single(output, line => line == "dialog 100 opened");
    }

    [Fact]
    public void DragShowsTheDialogsIcon()
    {
        Program.AssertInOrder(Program.Run("drag"), "drag: icon 1");
    }
}
