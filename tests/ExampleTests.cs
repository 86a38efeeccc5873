/*
 * Runs the example program twice with its console output captured. The first run plays a new
 * session; Restart then forgets everything but the PlayerPrefs file, so the second run must report
 * the saved progress. Run restores Console.Out in finally, so a throwing Main does not leave later
 * output captured.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ExampleTests : GameTest
{
    private string Run()
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Program.Main(new string[0]);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void TheExamplePlaysASessionAndTheNextStartLoadsIt()
    {
        string first = Run();
        Assert.Contains("New game:", first);
        Assert.Contains("Title screen tapped: went to [StoryPanel]", first);
        Assert.Contains("Tapped 立灯 (1004): placed piece 100401; coins 400, keys 3 left", first);
        Assert.Contains("Room completed: screens [StoryPanel, BuildCompletedPopup]", first);
        Assert.Contains("door open True; screens [StoryPanel]", first);
        Assert.Contains("Next room 20001 unlocked: True", first);

        Restart();
        string second = Run();
        // Carriage returns are removed so the multi-line expectation holds whichever line ending
        // the output uses.
        Assert.Contains("Saved game loaded:\n  10001 LIVING ROOM: completed\n  20001 BEDROOM: unlocked", second.Replace("\r", ""));
        Assert.Contains("coins 400, keys 3, level 5", second);
        Assert.Contains("Nothing left to build in this room.", second);
    }
}
