// The example: a console host that starts the game on the engine stand-in and plays it from
// commands read one a line, printing the screen after each:
//   wait S | press Type.Method [arg] | tap X Y | swipe X Y up|down|left|right | hold Name S | type Name text
//   | key Escape | pause | resume | show | quit
// Progress is kept in the data folder between runs (first argument, or ~/.local/share/fold-puzzle).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

string data = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "fold-puzzle");
Player.Start(Scenes.Build, data);
Player.Step();
Console.Write(Player.Print());
int errors = 0;
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0 || w[0].StartsWith("#")) continue;
    float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
    Console.WriteLine("> " + line.Trim());
    try
    {
        switch (w[0])
        {
            case "wait": Player.Wait(F(1)); break;
            case "press": Player.Press(w[1], w.Length > 2 ? w[2] : null); break;
            case "tap": Player.Tap(F(1), F(2)); break;
            case "swipe": Player.Swipe(F(1), F(2), w[3]); break;
            case "hold": Player.Hold(w[1], F(2)); break;
            case "type": Player.Type(w[1], string.Join(" ", w.Skip(2))); break;
            case "key": Player.Key(Enum.Parse<KeyCode>(w[1])); break;
            case "pause": Player.Pause(true); break;
            case "resume": Player.Pause(false); break;
            case "show": break;
            case "quit": Player.Quit(); return;
            default: Console.WriteLine("unknown command"); continue;
        }
    }
    catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidCastException)
    {
        Console.WriteLine("error: " + e.Message);
    }
    Console.Write(Player.Print());
    for (; errors < Player.Errors.Length; errors++) Console.WriteLine("log error: " + Player.Errors[errors].Split('\n')[0]);
}
Player.Quit();
