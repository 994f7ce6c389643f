// Starts the game and reads typed commands (see the README): time runs only while a command runs.
// "--edit <level>" lays a level out in the level editor's edit mode and prints it; "--play
// <level>" play-tests it with the level editor; "--sliding-puzzle <columns> <rows>" prints what
// the sliding puzzle grid draws.
using System;
using System.Globalization;
using System.IO;
using Facebook.Unity;
using Host;
using Soomla.Store;
using UnityEngine;

// The three state files are paths in the working directory. Prefs and store are loaded before any
// mode is chosen, but the edit and sliding-puzzle modes return before the saves at the end, so
// they never write them back.
var prefs = Path.Combine(Directory.GetCurrentDirectory(), "hexagon-prefs.txt");
var store = Path.Combine(Directory.GetCurrentDirectory(), "hexagon-store.txt");
var facebook = Path.Combine(Directory.GetCurrentDirectory(), "hexagon-facebook.txt");
// Debug output goes to standard output, mixed in with the command output.
Debug.Output = Console.Out;
PlayerPrefs.LoadFile(prefs);
StoreInventory.LoadFile(store);
// The one-shot modes print their text and exit without entering the command loop.
if (args.Length == 2 && args[0] == "--edit")
{
    Console.Write(GameHost.Edit(args[1]));
    return;
}
if (args.Length == 3 && args[0] == "--sliding-puzzle")
{
    Console.Write(GameHost.SlidingPuzzle(int.Parse(args[1]), int.Parse(args[2])));
    return;
}
if (args.Length == 2 && args[0] == "--play") GameHost.PlayTest(args[1]);
else GameHost.Start();
// The Facebook account is read only in the play-test and normal modes, once the game objects
// exist.
FacebookAccount.LoadFile(facebook);
Console.WriteLine("Commands: screen, tap <name>, swipe <dx> [dy], drag <name> <dx> <dy>, turn <name> <degrees>, wait <seconds>, quit");

// Numbers parse with the invariant culture, so "0.5" is a half whatever the machine's locale.
float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
string line;
// The loop stops at end of input or once quitRequested is set. Simulated time passes only inside
// the commands below.
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    // Empty entries are dropped, so "tap   Play" still splits into ["tap", "Play"].
    string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    try
    {
        switch (words[0])
        {
            case "screen":
                Console.Write(GameHost.DescribeScreen());
                break;
            case "tap":
                // The remaining words are joined back with single spaces, so names may contain
                // spaces; "Level#2" picks the second object of that name.
                if (!GameHost.Tap(string.Join(" ", words, 1, words.Length - 1))) Console.WriteLine("nothing to tap by that name");
                break;
            case "swipe":
                // A swipe starts at the screen centre, and a missing dy is 0, so "swipe -200"
                // drags 200 pixels to the left.
                GameHost.Drag(new Vector2(Screen.width / 2f, Screen.height / 2f), new Vector2(Number(words[1]), words.Length > 2 ? Number(words[2]) : 0));
                break;
            case "drag":
                // Only words[1] is the name here, so drag and turn cannot take a name with spaces.
                GameObject target = GameHost.FindTappable(words[1]);
                if (target == null) Console.WriteLine("nothing to drag by that name");
                else GameHost.Drag(GameHost.ScreenPoint(target), new Vector2(Number(words[2]), Number(words[3])));
                break;
            case "turn":
                GameObject tile = GameHost.FindTappable(words[1]);
                if (tile == null) Console.WriteLine("nothing to turn by that name");
                else GameHost.Turn(tile, Number(words[2]));
                break;
            case "wait":
                GameHost.Wait(Number(words[1]));
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("unknown command " + words[0]);
                break;
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        // A missing argument (IndexOutOfRangeException) and an unparsable number (FormatException)
        // both print this line; any other exception leaves the loop.
        Console.WriteLine("usage: " + words[0] + " needs a number");
    }
}
// The engine stops first, and then all three state files are saved.
EngineLoop.Quit();
PlayerPrefs.SaveFile(prefs);
StoreInventory.SaveFile(store);
FacebookAccount.SaveFile(facebook);
