/*
 * Runs the whole program from Main with the saves folder and checks its console report. It also
 * checks that every MonoBehaviour in the game assembly has a source file with the same name.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void StartOpensTheMenuPlaysALevelAndSavesTheProgress()
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured, and the finally block puts the old writer back even if Main
        // throws.
        Console.SetOut(output);
        try
        {
            Program.Main(new[] { saves });
        }
        finally
        {
            Console.SetOut(console);
        }
        string text = output.ToString();
        Assert.Contains("loaded Save1.xml: lives 5, collectibles 0, level progress 3", text);
        Assert.Contains("collectibles 1, checkpoint passed True", text);
        Assert.Contains("the opossum, which is beaten", text);
        Assert.Contains("as ArmaAndSnake, board shows 0:05 and 1 collected, Save1.xml level progress 4", text);
        Assert.Contains("end: active scene worldMap, no script errors", text);
    }

    [Fact]
    public void EachScriptIsInAFileOfItsOwnNameAsUnityLoadsIt()
    {
        // The src folder is four levels above the test's base directory, and file names are
        // compared without their extension.
        string src = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "src");
        string[] files = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories).Select(Path.GetFileNameWithoutExtension).ToArray();
        Assert.Empty(typeof(PlayerC).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(UnityEngine.MonoBehaviour)) && !files.Contains(t.Name)).Select(t => t.Name));
    }
}
