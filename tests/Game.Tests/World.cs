// Test fixture: a fresh engine world with its own GAME_DATA folder for each test.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class World : IDisposable
    {
        public readonly string DataDir;

        public World()
        {
            FrameLoop.Reset();
            DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            FrameLoop.DataPath = DataDir;
            FrameLoop.Reset();
            Debug.Quiet = true;
        }

        public void Dispose()
        {
            FrameLoop.Reset();
            try
            {
                Directory.Delete(DataDir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
