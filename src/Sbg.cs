/*
 * Holds a value-type record of rotation, position, speed, scale and alpha, plus fields named a,
 * a2, s and s1; each assignment copies every field.
 */
#region Using Statements
using AudioGame;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
#endregion

namespace AudioGame
{
    public struct Sbg
    {
        public float rot;
        public Vector2 pos, speed;
        public float scale, alpha;
        public byte a, a2;
        public float s, s1;
    }
}
