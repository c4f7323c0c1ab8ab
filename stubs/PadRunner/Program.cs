// Stand-in for Xbox 360 controllers: starts the real game as its Program.Main does, with a
// PadScript component that plays the pad script named on the command line.
// Usage: PadRunner <script.pad>
using System;
using System.IO;

namespace PadRunner
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: PadRunner <script.pad>");
                return 2;
            }
            string script = Path.GetFullPath(args[0]);

            // The game's Content/ is copied beside PadRunner by the build; MonoGame loads it from
            // the base directory, and anything relative to the working directory finds it too.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            if (!Directory.Exists("Content"))
                Console.Error.WriteLine("PadRunner: no Content folder in " + AppContext.BaseDirectory);

            using (var game = new AudioGame.Game1())
            {
                // Xvfb's GLX offers no multisampled visual; with multisampling on, MonoGame fails
                // to create the graphics device there (NoSuitableGraphicsDeviceException).
                game.graphics.PreferMultiSampling = false;
                try
                {
                    game.Components.Add(new PadScript(game, script));
                }
                catch (Exception e) when (e is FormatException || e is IOException)
                {
                    Console.Error.WriteLine("PadRunner: " + e.Message);
                    return 2;
                }
                game.Run();
            }
            return 0;
        }
    }
}
