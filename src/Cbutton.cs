/*
 * Plain data holder pairing an active flag with a texture and a caption.
 */
using Microsoft.Xna.Framework.Graphics;

namespace AudioGame
    {
    public class Cbutton
        {
        public bool active;
        public Texture2D spr;
        public string txt;
        }
    }
