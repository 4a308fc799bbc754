// The start: plays Unity's part for the game. It registers the scene builders, runs the first scene,
// steps the frame loop and reads commands from standard input (see README.md).
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool admin = Array.IndexOf(args, "--admin") >= 0;
            bool quit = false;
            FrameLoop.QuitHandler = reason => quit = true;
            Scenes.Start(admin);
            FrameLoop.Run(3f);
            string line;
            while (!quit && (line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                if (!Commands.Run(line, Console.Out))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
