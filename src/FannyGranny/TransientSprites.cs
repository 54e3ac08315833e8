/*
 * Base class for a pooled collection of short-lived sprites. The Add overloads take a KickSprite
 * from a pool with an id, initialise it either as text or from the subclass's texture and frame
 * settings, and append it to the active list. Update advances every active sprite; each one that
 * reports finished goes through IsFinishedCallback and back to the pool. Draw renders the active
 * list in insertion order.
 */
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BelnoTor;

namespace FannyGranny 
{
    public abstract class TransientSprites
    {
        /// <summary>
        /// Both lists preallocate a capacity of 10000, so adding sprites does not grow them until
        /// that count is reached.
        /// </summary>
        private List<KickSprite> transients = new List<KickSprite>(10000);
        private List<Sprite> toRemove= new List<Sprite>(10000);
        
        private ResourcePool.Pool<KickSprite> transientsPool;
        protected Rectangle clientRect;
        protected Game theGame;
        
        public int NumActiveSprites
        {
            get { return transients.Count; }
        }

        public TransientSprites(Rectangle clientRect, Game theGame)
        {
            this.clientRect = clientRect;
            this.theGame = theGame;
            // PoolCapacity is a virtual call made here, before any subclass constructor body runs.
            transientsPool = new ResourcePool.Pool<KickSprite>(null, PoolCapacity, true);
        }

        public virtual KickSprite Add(Vector2 pos, StringBuilder text, float layerDepth, string id,
            Color colour, float scale)
        {
            KickSprite ks = transientsPool.New(id);
            // Text sprites are initialised with a null texture and fixed frame values, then given
            // their text, colour and scale.
            ks.Init(null, pos, new Point(0, 0), 0, new Point(0, 0), new Point(1, 2), Vector2.Zero, 0, null, 0, false);
            ks.LayerDepth = layerDepth;
            ks.TextBuilder = text;

            // Origin is read once for each new sprite, so a subclass override sets where its
            // sprites are anchored.
            Point myOrigin = Origin;
            ks.origin.X = myOrigin.X;
            ks.origin.Y = myOrigin.Y;
            ks.Colour = colour;
            ks.Scale = scale;
            transients.Add(ks);
            return ks;
        }

        public virtual KickSprite Add(Vector2 pos, string text, float layerDepth, string id, Color colour, float scale)
        {
            KickSprite ks = transientsPool.New(id);
            ks.Init(null, pos, new Point(0, 0), 0, new Point(0, 0), new Point(1, 2), Vector2.Zero, 0, null, 0, false);
            ks.LayerDepth = layerDepth;
            ks.Text = text;

            Point myOrigin = Origin;
            ks.origin.X = myOrigin.X;
            ks.origin.Y = myOrigin.Y;
            ks.Colour = colour;
            ks.Scale = scale;
            transients.Add(ks);
            return ks;
        }

        public virtual KickSprite Add(Vector2 pos, float layerDepth, string id)
        {
            // Uses the subclass's AnimateSpeed as the default rate.
            return Add(pos, layerDepth, AnimateSpeed, id);
        }

        public virtual KickSprite Add(Vector2 pos, float layerDepth, int animateSpeed, string id)
        {
            KickSprite ks = transientsPool.New(id);
            ks.Init(Texture, pos, FrameDimensions, 0, new Point(0, 0), SheetDimensions, Vector2.Zero, animateSpeed, null, 0, false);
            ks.NumFramesToAnimate = NumFramesToAnimate;

            Point myOrigin = Origin;
            ks.origin.X = myOrigin.X;
            ks.origin.Y = myOrigin.Y;

            transients.Add(ks);
            return ks;
        }
        
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (Sprite ks in transients)
                ks.Draw(gameTime, spriteBatch);
        }

        public virtual void Update(GameTime gameTime)
        {
            // Finished sprites are gathered first and removed after the loop, because removing
            // from transients inside the foreach would throw InvalidOperationException.
            toRemove.Clear();

            foreach (KickSprite ks in transients)
            {
                ks.Update(gameTime, this.clientRect);
                if (ks.IsFinished)
                {
                    // The callback runs before the sprite returns to the pool, while state such as
                    // MoveController is still in place.
                    IsFinishedCallback(ks);
                    toRemove.Add(ks);
                }
            }

            foreach (KickSprite ks in toRemove)
            {
                // List.Remove searches linearly, so each removal can cost up to the length of the
                // active list.
                transients.Remove(ks);
                transientsPool.Return(ks);
            }
        }

        protected List<KickSprite> Transients
        {
            get { return transients; }
        }

        public virtual Point Origin
        {
            get { return Point.Zero; }
        }

        public abstract SpriteFont SpriteFont { get; }
        public abstract Texture2D Texture { get; }
        public abstract int NumFramesToAnimate { get; }

        public abstract int AnimateSpeed { get; }

        public abstract Point SheetDimensions { get; }

        public abstract Point FrameDimensions { get; }
        
        public abstract int PoolCapacity { get; }

        protected abstract void IsFinishedCallback(KickSprite ks);

        public abstract void LoadContent();
    }
}
