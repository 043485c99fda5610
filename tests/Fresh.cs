using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a reset player with an empty data folder, as a first launch on a phone.
public abstract class Fresh : IDisposable
{
    readonly System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
    protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected Fresh()
    {
        Forget();
        Player.Reset(dataFolder);
    }

    // a new process: the game's static singletons and callbacks are gone
    protected static void Forget()
    {
        Assembly game = typeof(Game).Assembly;
        foreach (Type t in game.GetTypes().Where(t => !t.ContainsGenericParameters && t != typeof(Scenes)))
        {
            Type[] bases = { t.BaseType, t.BaseType?.BaseType };
            foreach (Type type in bases.Where(b => b != null && b.IsGenericType).Append(t))
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly && !f.FieldType.IsValueType && (f.FieldType.Assembly == game || f.FieldType.IsGenericType && f.FieldType.GetGenericArguments()[0].Assembly == game || type.IsGenericType && f.Name == "instance"))
                        f.SetValue(null, null);
        }
    }

    // the game started from its first scene as on a phone, run until the splash and loading are over
    protected void Launch()
    {
        Forget();
        Player.Start(Scenes.Build, dataFolder);
        UnityEngine.Random.InitState(1);
        Player.Wait(5);
    }

    protected static T Active<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    // level n opened from the main menu's start button, with the levels before it won
    protected void PlayLevel(int n)
    {
        if (n > 1)
        {
            DataBase.WriteIntConfig("levels", n - 1);
        }
        Launch();
        if (n > 1)
        {
            Player.Press("LyMain.OnClickStart");
            Player.Wait(2.5f);
        }
    }

    // the board's cells as "x,y:type", from the blocks in play
    protected static string Cells() => string.Join(" ", UnityEngine.Object.FindObjectsOfType<Block>()
        .Where(b => !b._isRemove && b.transform.parent == Game.Instance._blocksPool._ballsParent)
        .Select(b => $"{b.Info.x},{b.Info.y}:{b.Info.type}").OrderBy(c => c));

    // a swipe that starts on the block at cell (x, y) of the board
    protected static void Fold(int x, int y, string direction)
    {
        Block block = UnityEngine.Object.FindObjectsOfType<Block>().First(b => !b._isRemove && b.Info.x == x && b.Info.y == y && b.transform.parent == Game.Instance._blocksPool._ballsParent);
        Vector3 p = Camera.main.WorldToScreenPoint(block.transform.position);
        Player.Swipe(p.x, p.y, direction);
        Player.Wait(1);
    }

    public void Dispose()
    {
        System.Globalization.CultureInfo.CurrentCulture = culture;
        Player.Reset(dataFolder);
        if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
    }
}
