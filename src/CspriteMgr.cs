using SpriteSheetRuntime;

namespace AudioGame
{
    // a sprite sheet made with Microsoft's Sprite Mapper and GIMP, content builds to out: Sprite.xnb, Sprite.CTS (orgin,rectangles)
    public class CspriteMgr
    {
        private Game1 game;
        /// <summary>
        /// Loaded in loadContent; getTexture and the lookups below are only valid after that.
        /// </summary>
        private SpriteSheetRuntime.SpriteSheet spriteSheet;

        // the 'cut out' sprites, NOT including sprite sheet mip levels created from MS sprite sheet mapper
        public Microsoft.Xna.Framework.Rectangle[] spriteRect = new Microsoft.Xna.Framework.Rectangle[(int)Esprite.numTypes];
        public Microsoft.Xna.Framework.Vector2[] spriteOrigin = new Microsoft.Xna.Framework.Vector2[(int)Esprite.numTypes];


        public CspriteMgr(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void loadContent(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            spriteSheet = content.Load<SpriteSheetRuntime.SpriteSheet>("SpriteSheet");

            // get all rect's and origin's
            for (int idx = 0; idx < (int)Esprite.numTypes; idx++)
            {
                spriteRect[idx] = spriteSheet.SourceRectangle(idx);
                // Origin is the rectangle centre relative to its own top-left, e.g. a rect at
                // (100,40) sized 32x16 gives centre (116,48) and origin (16,8).
                spriteOrigin[idx].X = spriteRect[idx].Center.X;
                spriteOrigin[idx].Y = spriteRect[idx].Center.Y;

                spriteOrigin[idx].X -= spriteRect[idx].Left;
                spriteOrigin[idx].Y -= spriteRect[idx].Top;
            }
        }

        public Microsoft.Xna.Framework.Rectangle getSpriteRect(Esprite spr)
        {
            return spriteRect[(int)spr];
        }

        public Microsoft.Xna.Framework.Vector2 getSpriteOrigin(Esprite spr)
        {
            return spriteOrigin[(int)spr];
        }

        public Microsoft.Xna.Framework.Graphics.Texture2D getTexture()
        {
            return spriteSheet.Texture;
        }


    }
}
