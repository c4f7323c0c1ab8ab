// Stand-in for the runtime of XNA 3.1's sprite-sheet content sample (SpriteSheetRuntime), which
// is not served. A sheet is one texture and a source rectangle for each sprite, read from an .xnb
// whose reader is SpriteSheetReader: the texture as an object, an Int32 count, then X, Y, Width and
// Height as Int32s for each rectangle.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SpriteSheetRuntime
{
    public class SpriteSheet
    {
        public Texture2D Texture { get; internal set; }

        internal List<Rectangle> rectangles = new List<Rectangle>();

        public Rectangle SourceRectangle(int spriteIndex)
        {
            return rectangles[spriteIndex];
        }
    }

    public class SpriteSheetReader : ContentTypeReader<SpriteSheet>
    {
        protected override SpriteSheet Read(ContentReader input, SpriteSheet existingInstance)
        {
            SpriteSheet sheet = new SpriteSheet();
            sheet.Texture = input.ReadObject<Texture2D>();
            int count = input.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                sheet.rectangles.Add(new Rectangle(input.ReadInt32(), input.ReadInt32(), input.ReadInt32(), input.ReadInt32()));
            }
            return sheet;
        }
    }
}
