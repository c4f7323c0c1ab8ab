/*
 * Holds one ship element's state in public fields; the empty constructor sets nothing, so each
 * field starts at false or zero until assigned.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace AudioGame
{
    public class CshipElementInst
    {
        public EshipElement type;

        public bool inUse;

        public float scale;
        public float damage;

        public int wingConnect1;
        public int wingConnect2;
        public int turretConnect1;
        public int turretConnect2;

        public float rot;
        public float screenSize;
        public Vector2 drawPos;
        public float flash;

        public CshipElementInst()
        {

        }

    }
}
