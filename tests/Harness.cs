using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine on the app's assets, with a data folder of its own for each test.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "fenlevel-test-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Engine.Reset();
        Engine.AssetsPath = Path.Combine(Root, "src", "Assets");
        Application.persistentDataPath = Path.Combine(dataFolder, "app");
        Application.streamingAssetsPath = Path.Combine(Engine.AssetsPath, "StreamingAssets");
    }

    protected static string Root
    {
        get
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets"))) return dir.FullName;
            throw new DirectoryNotFoundException("src/Assets");
        }
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
    }
}
