using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Moon_Taxi
{
    /// <summary>
    /// A renderable is a class that is called by a renderable manager to be 
    /// drawn 2D and 3D.
    /// 
    /// </summary>
    public abstract class Renderable
    {
        /// <summary>
        /// Set to -1 by InLevelStats, so this may hold a marker value rather than a measured
        /// distance.
        /// </summary>
        public float distanceFromCamera;
        public bool isActivated;
        /// <summary>
        /// When true, the renderable may be skipped by draw distance, and DroppedForDrawDistance is
        /// the hook called in that case.
        /// </summary>
        public bool canDropForDrawDistance;

        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void Draw2D(SpriteBatch spriteBatch, GameTime gameTime)
        {
        }

        public virtual void Draw3D(GraphicsDeviceManager graphics, GameTime gameTime)
        {
        }

        public virtual void Activate()
        {         
        }

        public virtual void Deactivate()
        {
        }

        public virtual void DroppedForDrawDistance()
        {
        }

        public virtual void RegisterChildren()
        {
        }

        public virtual void ActivateChildren()
        {
        }

        public virtual void DectivateChildren()
        {
        }
    }
}
