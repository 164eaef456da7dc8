/*
 * Runs the whole program on a scripted session: each semicolon becomes a line break, so
 * Program.Main reads one command per line from the redirected console. The test then checks the
 * captured output for particle, bite and death lines. It also checks that a click after GAME OVER
 * starts the level afresh with Alice back at full health on 2,2.
 */
using System;
using System.IO;
using Xunit;

public class ExampleTests
{
    [Fact]
    public void TypedInputPlaysLevelZeroUntilGameOverAndAClickStartsItAfresh()
    {
        string input = "tile 2 4;tile 4 0;click 70 65;tile 6 6;tile 5 1;click 70 25;tile 3 5;click 70 65;tile 9 3;tile 3 6;click 70 25;tile 6 2;"
                       + "tile 4 5;tile 7 3;tile 3 6;tile 8 2;tile 4 5;tile 7 3;tile 3 6;tile 8 2;tile 4 5;tile 7 3;tile 8 2;click 640 360";
        StringWriter output = new StringWriter();
        TextReader stdin = Console.In;
        TextWriter stdout = Console.Out;
        Console.SetIn(new StringReader(input.Replace(';', '\n')));
        Console.SetOut(output);
        try
        {
            Program.Main();
        }
        finally
        {
            // The console is restored in finally, so later tests do not read the used-up reader or
            // write into this test's buffer even when Main throws.
            Console.SetIn(stdin);
            Console.SetOut(stdout);
        }

        string text = output.ToString();
        Assert.Contains("ParticleSystem: Zombie1 plays", text);
        Assert.Contains("Zombie1 plays Bite", text);
        Assert.Contains("Bob plays Death", text);
        // IndexOf gives -1 when GAME OVER never printed, and Substring then throws, so a game that
        // never ends fails here; the asserts below look only at what follows the game's end.
        string restarted = text.Substring(text.IndexOf("GAME OVER"));
        Assert.Contains("> click 640 360", restarted);
        Assert.Contains("Alice 10/10 at 2,2", restarted);
    }
}
