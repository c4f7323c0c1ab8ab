/*
 * Manages a four-colour palette that fades from old to new colours. reset or randColourType picks
 * a scheme (colourType) and saturation, and createNewColours saves the current palette as the old
 * one. It then fills randCol through a scheme-specific HSV routine and sets lerp to 1. process
 * decays lerp toward 0 and getColour blends with it, so each new palette fades in. In Playing mode
 * with no volume pickups the palette is forced to white with no fade.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;

using SpriteSheetRuntime;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AudioGame
{
    /// <summary>
    /// Hue in degrees; saturation and value in 0..1, as HSVtoRGB expects.
    /// </summary>
    public class Chsv
    {
        public float h;
        public float s;
        public float v;
    }


    public class CcolourMgr
    {
        private Game1 game;
        public EcolourType colourType;
        /// <summary>
        /// Blend weight toward the old palette: 1 gives the old colours, 0 the new ones.
        /// </summary>
        private float lerp;
        private Color[] randCol = new Color[4];
        private Color[] oldRandCol = new Color[4];
        /// <summary>
        /// Shared working HSV. The make routines overwrite h and sometimes s, so values carry over
        /// between calls.
        /// </summary>
        public Chsv hsv = new Chsv();


        public CcolourMgr(Game1 gamePtr)
        {
            game = gamePtr;
            reset(false);
        }

        public void reset(bool newGame)
        {
            lerp = 0.0f;
            // The scheme comes from the song's magic number mod 7. For example, 123 gives scheme
            // index 4 and, since 123 % 100 = 23 is below 50, saturation 0.5 unless the scheme is
            // random.
            colourType = (EcolourType)(game.music.getSongMagicNumber() %7);
            if ((game.music.getSongMagicNumber() % 100) >= 50 || colourType == EcolourType.Rand1 || colourType == EcolourType.Rand2)
                hsv.s = 1.0f; else
                hsv.s = 0.5f;
            hsv.v = 1.0f; ;


            if (game.gameMode == EgameMode.SelectMusic)
            {

                // Built-in songs on the music select screen get a fixed scheme per track index;
                // indices outside 0..8 keep the computed one.
                if (!game.music.currFromMediaLibrary)
                {
                    switch (game.music.getCurrSongIdx())
                    {
                        case 0: colourType = EcolourType.CompSmall; hsv.s = 1.0f; break;
                        case 1: colourType = EcolourType.Sat; break;
                        case 2: colourType = EcolourType.Tri; break;
                        case 3: colourType = EcolourType.CompBig; break;
                        case 4: colourType = EcolourType.CompSmall; break;
                        case 5: colourType = EcolourType.Arc; break;
                        case 6: colourType = EcolourType.Rand1; break;
                        case 7: colourType = EcolourType.Sat; break;
                        case 8: colourType = EcolourType.Tri; break;
                    }

                }
            }
           
            // With newGame true only the scheme is chosen and the palette is left untouched.
            if (!newGame)
                createNewColours();
        }

        public void randColourType()
        {
            lerp = 0.0f;
            // Same rules as reset, with random numbers in place of the song's magic number.
            colourType = (EcolourType)(game.rand.Next(100) % 7);
            if (game.rand.Next(2) == 0 || colourType == EcolourType.Rand1 || colourType == EcolourType.Rand2)
                hsv.s = 1.0f;
            else
                hsv.s = 0.5f;
            hsv.v = 1.0f; ;
            createNewColours();
        }

        public void process()
        {
            if (lerp > 0.0f)
            {
                // At 0.5 per unit of frame time, a fade from 1 takes 2 units.
                lerp -= game.frameTimeX * 0.5f;
                if (lerp < 0.0f)
                    lerp = 0.0f;
            }
        }

        public void setWhiteColours()
        {
            // Old and new colours match and lerp is 0, so the white shows at once with no fade.
            randCol[0] = Color.White;
            randCol[1] = Color.White;
            randCol[2] = Color.White;
            randCol[3] = Color.White;

            oldRandCol[0] = randCol[0];
            oldRandCol[1] = randCol[1];
            oldRandCol[2] = randCol[2];
            oldRandCol[3] = randCol[3];

            lerp= 0.0f;
        }

        public void createNewColours()
        {


            
            // The current colours become the fade's starting point before new ones are made.
            oldRandCol[0] = randCol[0];
            oldRandCol[1] = randCol[1];
            oldRandCol[2] = randCol[2];
            oldRandCol[3] = randCol[3];

            // With no volume pickups during play the palette stays white; the old colours are
            // overwritten too, so nothing fades.
            if (game.multiplierMgr.getNumVolPickups() < 1 && game.gameMode == EgameMode.Playing)
            {
                randCol[0] = Color.White;
                randCol[1] = Color.White;
                randCol[2] = Color.White;
                randCol[3] = Color.White;

                oldRandCol[0] = randCol[0];
                oldRandCol[1] = randCol[1];
                oldRandCol[2] = randCol[2];
                oldRandCol[3] = randCol[3];
                lerp = 0.0f;
                return;
            }
            
            

            // Starts a full fade from the old palette; process runs it down.
            lerp = 1.0f;
            
            
            switch (colourType)
            {
                case EcolourType.Tri: makeTriColours(); break;
                case EcolourType.CompSmall: makeCompColoursSmall(); break;
                case EcolourType.CompBig: makeCompColoursBig(); break;
                case EcolourType.Arc: makeArcColours(); break;
                case EcolourType.Sat: makeSatColours(); break;
                case EcolourType.Rand1: 
                case EcolourType.Rand2: makeRandColours(); break;
            }
           
               
        }

        private void makeRandColours()
        {
            // Four independent random hues, written to indices 0, 2, 1, 3.
            hsv.h = game.rand.Next(360);
            HSVtoRGB(hsv, ref randCol[0]);

            
            hsv.h = game.rand.Next(360);
            HSVtoRGB(hsv, ref randCol[2]);

            
            hsv.h = game.rand.Next(360);
           HSVtoRGB(hsv, ref randCol[1]);

           
            hsv.h = game.rand.Next(360);
            HSVtoRGB(hsv, ref randCol[3]);
        }




        private void makeSatColours()
        {
            // One hue at saturation 1, 0.8, 0.6 and 0.4, in index order 0, 2, 1, 3. hsv.s is left
            // near 0.4 afterwards.
            hsv.s = 1.0f;
            hsv.h = game.rand.Next(360);
            HSVtoRGB(hsv, ref randCol[0]);

            hsv.s -= 0.2f;
            HSVtoRGB(hsv, ref randCol[2]);

            hsv.s -= 0.2f;
            HSVtoRGB(hsv, ref randCol[1]);

            hsv.s -= 0.2f;
            HSVtoRGB(hsv, ref randCol[3]);
        }

        private void makeTriColours()
        {
            // Steps of 120 degrees wrap back to the starting hue: h = 100 gives 100, 220, 340 and
            // 460 (which HSVtoRGB wraps to 100), so indices 0 and 3 share a colour.
            hsv.h = game.rand.Next(360);
            HSVtoRGB(hsv, ref randCol[0]);

            hsv.h += 120.0f;
            HSVtoRGB(hsv, ref randCol[2]);

            hsv.h += 120.0f;
            HSVtoRGB(hsv, ref randCol[1]);

            hsv.h += 120.0f;
            HSVtoRGB(hsv, ref randCol[3]);
        }

        private void makeArcColours()
        {
            // Four neighbouring hues 20 degrees apart, in index order.
            hsv.h = game.rand.Next(360);
            HSVtoRGB(hsv, ref randCol[0]);

            hsv.h += 20.0f;
            HSVtoRGB(hsv, ref randCol[1]);

            hsv.h += 20.0f;
            HSVtoRGB(hsv, ref randCol[2]);

            hsv.h += 20.0f;
            HSVtoRGB(hsv, ref randCol[3]);
        }

        private void makeCompColoursSmall()
        {
            // Steps of 50 degrees, written to indices 0, 2, 1, 3.
            hsv.h = game.rand.Next(360);
            HSVtoRGB(hsv, ref randCol[0]);

            hsv.h += 50.0f;
            HSVtoRGB(hsv, ref randCol[2]);

            hsv.h += 50.0f;
            HSVtoRGB(hsv, ref randCol[1]);

            hsv.h += 50.0f;
            HSVtoRGB(hsv, ref randCol[3]);

        }

        private void makeCompColoursBig()
        {
            // The offsets add up: h = 0 gives 0, 260, 530 and 810, which HSVtoRGB wraps to 0, 260,
            // 170 and 90.
            hsv.h = game.rand.Next(360);
            HSVtoRGB(hsv, ref randCol[0]);

            hsv.h += 260.0f;
            HSVtoRGB(hsv, ref randCol[1]);

            hsv.h += 270.0f;
            HSVtoRGB(hsv, ref randCol[2]);

            hsv.h += 280.0f;
            HSVtoRGB(hsv, ref randCol[3]);
        }


        /// <summary>
        /// n must be 0..3. While a fade runs, the result lies between the new and old colours.
        /// </summary>
        public Color getColour(int n)
        {
            if (lerp > 0.0f)
                return Color.Lerp(randCol[n], oldRandCol[n], lerp);
            else
                return randCol[n];
        }

     



        private void makeRandCol(ref Color col, int offset)
        {
            int val;
            int rand = game.rand.Next(5000);

            col.R = (byte)game.rand.Next(255);
            col.G = (byte)game.rand.Next(255);
            col.B = (byte)game.rand.Next(255);

            val = ((rand * 7 * offset) % 256);
            col.R = (byte)val;

            val = ((rand * 21 * rand * offset) % 256);
            col.G = (byte)val;

            val = ((rand * 13 + offset) % 256);
            col.B = (byte)val;

            float max;

            if (col.R > col.G && col.R > col.B)
                max = col.R; else
                if (col.G > col.R && col.G > col.B)
                    max = col.G; else
                    max = col.B;

            if (col.R < col.G && col.R < col.B)
              col.R = (byte)(col.R / 40); else
                if (col.G < col.R && col.G < col.B)
                    col.G = (byte)(col.G / 40); else
                    col.B = (byte)(col.B / 40);


            if (max == 0.0f)
            {
                col.R = (byte)255;
                col.G = (byte)255;
                col.B = (byte)255;
                return;
            }

            col.R = (byte)((col.R / max) * 255.0f);
            col.G = (byte)((col.G / max) * 255.0f);
            col.B = (byte)((col.B / max) * 255.0f);
        }

        private void RGBtoHSV(Color rgb, ref Chsv hsv)
        {
            float r = (float)rgb.R;
            float g = (float)rgb.G;
            float b = (float)rgb.B;
         
            float H, S, V;
            float min;
            float max;
            float delta;

            min = System.Math.Min(r, g);
            min = System.Math.Min(min, b);

            max = System.Math.Max(r, g);
            max = System.Math.Max(max, b);

            V = max; // v

            delta = max - min;

            if (max == 0.0f)
            {
                // r = g = b = 0 // s = 0, v is undefined
                S = 0.0f;
            }
            else
            {
                S = delta / max;
            }

            if (S == 0.0f)
                H = 0.0f; else
            {
                if (r == max)
                    H = 60.0f * (g - b) / delta; else
                    if (g == max)
                        H = 120.0f + 60.0f * (b - r) / delta; else
                        H = 240.0f + 60.0f * (r - g) / delta;
            }

            if (H < 0)
                 H += 360.0f;


            hsv.h = H;
            hsv.s = S;
            hsv.v = V / 255.0f;
        }

        /// <summary>
        /// Writes only R, G and B, so the colour's alpha is left as it was.
        /// </summary>
        private void HSVtoRGB(Chsv hsv, ref Color rgb)
        {
            float h = hsv.h;
            float s = hsv.s;
            float v = hsv.v;

            float r=0.0f, g=0.0f, b=0.0f;
            float modh=0.0f;

            // if saturation is 0, the colour is a shade of grey
            if (s == 0.0f)
            {
                r = v;
                g = v;
                b = v;
            }
            else
            {
                // if saturation > 0, calculate rgb from hsb
                // ensure that hue is in the 0-360 range
                while (h >= 360)
                    h -= 360.0f;

                modh = h;

                // Splits the hue into a 60-degree sector and a fraction f within it. For example h
                // = 90, s = 1, v = 1 gives sector 1, f = 0.5, p = 0 and q = t = 0.5, so r = 0.5, g
                // = 1, b = 0.
                modh /= 60.0f;  // 60 degrees per sector
                int sector = (int)modh;
                float f = modh - sector;
                float p = v * (1.0f - s);
                float q = v * (1.0f - s * f);
                float t = v * (1.0f - s * (1.0f - f));
                
                switch (sector)
                {
                    case 0: r = v; g = t; b = p; break;
                    case 1: r = q; g = v; b = p; break;
                    case 2: r = p; g = v; b = t; break;
                    case 3: r = p; g = q; b = v; break;
                    case 4: r = t; g = p; b = v; break;
                    case 5: r = v; g = p; b = q; break;
                }
            }

            // The byte cast truncates, so 0.5 becomes 127 rather than 128.
            rgb.R = (byte)(r * 255.0f);
            rgb.G = (byte)(g * 255.0f);
            rgb.B = (byte)(b * 255.0f);
        }
    }
}
