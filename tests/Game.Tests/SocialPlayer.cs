// A registered player logged in on the home screen, for the social panels' tests: the player's rows,
// then the client's own start.
using System;
using System.Collections.Generic;
using System.IO;
using cn.bmob.api;
using UnityEngine;

namespace Game.Tests
{
    public static class SocialPlayer
    {
        public const string Name = "device-1";

        public static UserInfo LogIn(string nick)
        {
            World.ReturningPlayer(nick: nick);
            return World.StartAtHome();
        }

        // Exceptions thrown inside frames (callbacks, coroutines, messages) during the test.
        public static void NoErrors()
        {
            if (FrameLoop.Errors.Count > 0)
            {
                throw new InvalidOperationException(FrameLoop.Errors[0].ToString());
            }
        }

        // Clicks as the host's click command does; a missing object fails the test.
        public static void Click(string path)
        {
            if (Host.Commands.Find(path) == null)
            {
                throw new InvalidOperationException("no active object " + path);
            }
            Host.Commands.Click(path, TextWriter.Null);
        }
    }
}
