// Stand-in for Xbox 360 controllers: a GameComponent that plays a script of pad input through
// up to four SDL virtual game controllers (VirtualPad), which the game reads as pads One to Four.
//
// Script: one step a line, `#` starts a comment, times in seconds of game time from the start:
//   <seconds> <pad 1-4> press <button>          hold a button down
//   <seconds> <pad 1-4> release <button>        let it go
//   <seconds> <pad 1-4> tap <button>            press, and release 6 frames later
//   <seconds> <pad 1-4> stick left|right <x> <y>   hold a stick, -1..1, y up is +1 (0 0 lets go)
//   <seconds> <pad 1-4> trigger left|right <v>  hold a trigger, 0..1
//   <seconds> <pad 1-4> attach | detach         plug the pad in, unplug it
//   <seconds> <pad 1-4> signout                 sign the pad's profile out, as the Guide does
//   <seconds> quit                              end the game (Game.Exit)
// Buttons: A B X Y Start Back Guide LeftShoulder RightShoulder LeftStick RightStick Up Down Left
// Right (DPadUp.. also accepted). A pad the script names is plugged in at start unless its first
// step is `attach`. MonoGame gives each newly plugged pad the lowest free PlayerIndex.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace PadRunner
{
    public class PadScript : GameComponent
    {
        const int TapFrames = 6;

        class Step
        {
            public double Time;
            public int Pad;        // 0..3, -1 for quit
            public string Action;
            public int Button;     // press, release, tap
            public bool Right;     // stick, trigger
            public float X, Y;     // stick x y, trigger x
            public string Text;
        }

        class Tap
        {
            public int Pad, Button, Frames;
        }

        readonly List<Step> steps;
        readonly VirtualPad[] pads = { new VirtualPad(), new VirtualPad(), new VirtualPad(), new VirtualPad() };
        readonly List<Tap> taps = new List<Tap>();
        int next;

        public PadScript(Game game, string path) : base(game)
        {
            steps = Load(path);
        }

        public override void Initialize()
        {
            var seen = new bool[4];
            foreach (Step s in steps)
            {
                if (s.Pad < 0 || seen[s.Pad])
                    continue;
                seen[s.Pad] = true;
                if (s.Action != "attach")
                    pads[s.Pad].Attach();
            }
            VirtualPad.Flush();
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            double t = gameTime.TotalGameTime.TotalSeconds;
            bool changed = false;

            for (int i = taps.Count - 1; i >= 0; i--)
            {
                if (--taps[i].Frames <= 0)
                {
                    pads[taps[i].Pad].Button(taps[i].Button, false);
                    taps.RemoveAt(i);
                    changed = true;
                }
            }

            while (next < steps.Count && steps[next].Time <= t)
            {
                Run(steps[next++]);
                changed = true;
            }

            if (changed)
                VirtualPad.Flush();
            base.Update(gameTime);
        }

        void Run(Step s)
        {
            Console.WriteLine("PadRunner {0,7:0.00}s: {1}", s.Time, s.Text);
            if (s.Pad < 0)
            {
                Game.Exit();
                return;
            }
            VirtualPad pad = pads[s.Pad];
            if (s.Action == "press" || s.Action == "release" || s.Action == "tap" || s.Action == "detach")
                taps.RemoveAll(k => k.Pad == s.Pad && (k.Button == s.Button || s.Action == "detach"));
            switch (s.Action)
            {
                case "attach": pad.Attach(); break;
                case "detach": pad.Detach(); break;
                case "signout": SignedInGamer.SignOut((PlayerIndex)s.Pad); break;
                case "press": pad.Button(s.Button, true); break;
                case "release": pad.Button(s.Button, false); break;
                case "tap":
                    pad.Button(s.Button, true);
                    taps.Add(new Tap { Pad = s.Pad, Button = s.Button, Frames = TapFrames });
                    break;
                case "stick": pad.Stick(s.Right, s.X, s.Y); break;
                case "trigger": pad.Trigger(s.Right, s.X); break;
            }
        }

        static List<Step> Load(string path)
        {
            var list = new List<Step>();
            string[] lines = File.ReadAllLines(path);
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n];
                int hash = line.IndexOf('#');
                if (hash >= 0)
                    line = line.Substring(0, hash);
                string[] w = line.Trim().ToLowerInvariant().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0)
                    continue;
                try
                {
                    list.Add(Parse(w));
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
                {
                    throw new FormatException(path + ":" + (n + 1) + ": cannot read \"" + lines[n].Trim() + "\"", e);
                }
            }
            // Stable sort: steps at the same time run in file order.
            for (int i = 1; i < list.Count; i++)
                for (int j = i; j > 0 && list[j - 1].Time > list[j].Time; j--)
                    (list[j - 1], list[j]) = (list[j], list[j - 1]);
            return list;
        }

        static Step Parse(string[] w)
        {
            var s = new Step { Time = Num(w[0]), Text = string.Join(" ", w) };
            if (s.Time < 0)
                throw new FormatException();
            if (w[1] == "quit" && w.Length == 2)
            {
                s.Pad = -1;
                s.Action = "quit";
                return s;
            }
            s.Pad = int.Parse(w[1], CultureInfo.InvariantCulture) - 1;
            if (s.Pad < 0 || s.Pad > 3)
                throw new FormatException();
            s.Action = w[2];
            int args;
            switch (s.Action)
            {
                case "attach":
                case "detach":
                case "signout":
                    args = 0;
                    break;
                case "press":
                case "release":
                case "tap":
                    string b = w[3].StartsWith("dpad") ? w[3].Substring(4) : w[3];
                    s.Button = Array.IndexOf(VirtualPad.ButtonNames, b);
                    if (s.Button < 0)
                        throw new FormatException();
                    args = 1;
                    break;
                case "stick":
                case "trigger":
                    if (w[3] != "left" && w[3] != "right")
                        throw new FormatException();
                    s.Right = w[3] == "right";
                    s.X = (float)Num(w[4]);
                    args = 2;
                    if (s.Action == "stick")
                    {
                        s.Y = (float)Num(w[5]);
                        args = 3;
                    }
                    break;
                default:
                    throw new FormatException();
            }
            if (w.Length != 3 + args)
                throw new FormatException();
            return s;
        }

        static double Num(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
