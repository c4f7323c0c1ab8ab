/*
 * Holds one pickup's state as public fields that callers set and read: an in-use flag, its type,
 * position, velocity and a timer.
 */
using Microsoft.Xna.Framework;

namespace AudioGame
{
    //----------------------------------------
    // pickup class
    //----------------------------------------
    public class CpickUp
    {
        public bool inUse = false;

        public pickupType type;

        public Vector2 pos;
        public Vector2 vel;
        public float timer = 0;

        public CpickUp()
        {
        }
    };
}
