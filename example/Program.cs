// The start: does the engine's part (loads the first scene, runs frames, feeds input, shows the screen)
// and reads commands from standard input, one a line, until end of input.
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var commands = new Commands(Console.Out);
            Engine.Boot(args.Length > 0 ? args[0] : "Initialization");
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                try
                {
                    commands.Execute(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine($"! {e.Message}");
                }
            }
            if (Engine.QuitRequested) Console.WriteLine("The game quit.");
            return 0;
        }
    }
}
