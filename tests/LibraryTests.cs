/*
 * These xUnit facts cover the parts of the library that need no serial port: the help window's
 * text, simulation mode, the mapping between parity or stop-bit codes and their values, and
 * RecipeItem identity.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Forms;
using IDD_DISTRIB;
using WindowsFormsApplication1;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void HelpFormShowsItsTextReadOnlyWhenLoaded()
    {
        using (FormHelp form = new FormHelp())
        {
            // The cast assumes the form's first control is a RichTextBox. The text is still empty
            // here and is filled only once Show raises the form's load.
            RichTextBox box = (RichTextBox)form.Controls[0];
            Assert.Equal("", box.Text);
            form.Show();
            Assert.StartsWith("UDCP_IDD Help", box.Text);
            Assert.True(box.ReadOnly);
        }
    }

    [Fact]
    public void SimulationConnectsTaresAndWeighsWithoutAPort()
    {
        Balance balance = new Balance() { IsSimulation = true };
        Assert.True(balance.Connect());
        Assert.True(balance.Connected());
        Assert.Equal("0.0", balance.Tare());
        Assert.Equal("15.0", balance.Mesure());
        // In simulation, Disconnect reports success while Connected still returns true.
        Assert.True(balance.Disconnect());
        Assert.True(balance.Connected());
    }

    [Fact]
    public void CodesSetTheirValueAndUnknownCodesLeaveIt()
    {
        Balance balance = new Balance();
        // Each code, "1" and "0" included, must read back unchanged after it is set.
        foreach (string code in new[] { "O", "E", "1", "0", "N" })
        {
            balance.SetParity(code);
            Assert.Equal(code, balance.GetParity());
        }
        // The last valid code was "N", so the unknown "X" leaves Parity at None.
        balance.SetParity("X");
        Assert.Equal(Parity.None, balance.Parity);
        balance.SetStopbit("2");
        Assert.Equal(StopBits.Two, balance.Stopbit);
        balance.SetStopbit("1");
        Assert.Equal(StopBits.One, balance.Stopbit);
        balance.SetStopbit("X");
        Assert.Equal(StopBits.One, balance.Stopbit);
        // OnePointFive has no code of its own and reads back as "0".
        balance.Stopbit = StopBits.OnePointFive;
        Assert.Equal("0", balance.GetStopbit());
    }

    [Fact]
    public void RecipeItemsAreOnePerItemId()
    {
        RecipeItem red = new RecipeItem() { ItemId = "12", ItemName = "Red", ItemAmount = 1.5 };
        RecipeItem crimson = new RecipeItem() { ItemId = "12", ItemName = "Crimson", ItemAmount = 0.5 };
        Assert.True(red.Equals((object)crimson));
        // The set holds one item only because GetHashCode agrees with the ID-only Equals.
        Assert.Single(new HashSet<RecipeItem>() { red, crimson });
        // ToString shows the ID and name, separated by three spaces, but not the amount.
        Assert.Equal("ID: 12   Name: Red", red.ToString());
        Assert.False(red.Equals(new RecipeItem() { ItemId = "7" }));
        Assert.False(red.Equals((object)null));
        Assert.False(red.Equals("12"));
        // GetHashCode parses ItemId as a number, so a non-numeric ID throws.
        Assert.Throws<FormatException>(() => new RecipeItem() { ItemId = "A12" }.GetHashCode());
    }
}
