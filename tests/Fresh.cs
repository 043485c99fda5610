using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a reset player with an empty data folder, as a first launch on a phone.
public abstract class Fresh : IDisposable
{
    protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected Fresh()
    {
        Player.Reset(dataFolder);
        DataMgr._instance = null;
    }

    public void Dispose()
    {
        Player.Reset(dataFolder);
        if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
    }
}
