/*
 * Boots the program through Program.Main with a data folder, no server and a script that waits,
 * then quits. The test captures console output and checks for exit code 0, the logged scene load
 * and the echoed quit.
 */
using System;
using System.IO;
using Xunit;

public class StartTests : EngineTest
{
    [Fact]
    public void TheStartBootsRunsAScriptAndQuits()
    {
        string script = Path.Combine(dataFolder, "script.txt");
        Directory.CreateDirectory(dataFolder);
        File.WriteAllText(script, "wait 1\nquit\n");
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        int code;
        try { code = Program.Main(new[] { "--data", dataFolder, "--no-server", script }); }
        finally { Console.SetOut(console); }
        Assert.Equal(0, code);
        Assert.Contains("scene Loading", output.ToString());
        Assert.Contains("> quit", output.ToString());
    }
}
