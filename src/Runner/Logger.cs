/*
 * Writes a message to the Unity console with a timestamp and level tag, but only when that level's
 * bit is set in Game's LogLevels.
 */
using System;
using Runner;

namespace Runner
{
	using UnityEngine;

    public class Logger
    {
        public enum Level
        {
            INFO,
            WARNING,
            ERROR
        };

        public Logger()
        {
        }

        public static void Log(Level level, object message)
        {
            Game g = Game.UniqueInstance;
            if (g.LogLevels.Get((int)level)) {
                Debug.Log(DateTime.Now + " [" + level + "] " + message);
            }
        }
    }
}
