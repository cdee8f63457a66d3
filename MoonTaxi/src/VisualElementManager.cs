/*
 * Keeps a named registry of renderables and a list of the active ones, and updates and draws the
 * active ones each frame. While running_update is set, activate, deactivate and unregister only
 * queue their names. Update flushes those queues after its loop, so the active list is not changed
 * while it is being enumerated. Drawing follows an order sorted by distanceFromCamera, largest
 * first. A frame-rate measure decides how many droppable renderables Draw3D skips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Moon_Taxi
{
    // all things that add visual detail to scene
    public class VisualElementManager
    {
        public Dictionary<string, Renderable> all_renderables;
        public List<string> activated_renderables;
        private List<string> unregister_queue;
        private List<string> activation_queue;
        private List<string> dectivation_queue;
        public MoonTaxi game;
        /// <summary>
        /// Holds the active names, re-inserted in descending distance order; Draw2D and Draw3D
        /// enumerate it to draw in that order.
        /// </summary>
        private Dictionary<string, float> sorted_renderable_names;
        private Dictionary<string, float> renderable_names_and_distance;
        private bool running_update;
        /// <summary>
        /// Sets how many droppable renderables Draw3D skips per frame. It rises or falls by one
        /// each half second, depending on the measured frame rate.
        /// </summary>
        public int objectDropCount;

        private TimeSpan elapsedTime = TimeSpan.Zero;
        int minimumFrameRate = 40;
        int frameRate = 0;
        int frameCounter = 0;

        public VisualElementManager(MoonTaxi game)
        {
            this.game = game;

            all_renderables = new Dictionary<string, Renderable>();
            activated_renderables = new List<string>();
            activation_queue = new List<string>();
            dectivation_queue = new List<string>();
            unregister_queue = new List<string>();
            sorted_renderable_names = new Dictionary<string, float>();
            renderable_names_and_distance = new Dictionary<string, float>();
        }

        public bool register(String name, Renderable renderable)
        {
            // A duplicate name returns false and leaves the existing renderable and its children
            // in place.
            if (!all_renderables.ContainsKey(name))
            {
                all_renderables[name] = renderable;
                renderable.RegisterChildren();
            }
            else
            {
                return false;
            }
            return true;
        }

        public bool unregister(String name)
        {
            if (all_renderables.ContainsKey(name))
            {
                // The name is deactivated first. During an update both the deactivation and the
                // removal are queued, and Update flushes deactivations before unregistrations.
                deactivate(name);
                if (! running_update)
                {
                    all_renderables.Remove(name);
                    return true;
                }
                else
                {
                    unregister_queue.Add(name);
                    return true;
                }
            }
            return false;
        }

        public bool isActivated(String name)
        {
            return activated_renderables.Contains(name);
        }

        public void activate(String name)
        {
            // Activating cancels a queued deactivation of the same name, so deactivate followed by
            // activate within one update leaves the renderable active.
            if (dectivation_queue.Contains(name))
            {
                dectivation_queue.Remove(name);
            }
            if (!activated_renderables.Contains(name))
            {
                if (!running_update)
                {
                    activated_renderables.Add(name);
                    // The dictionary indexer throws KeyNotFoundException for a name that was never
                    // registered.
                    all_renderables[name].isActivated = true;
                    all_renderables[name].Activate();
                    all_renderables[name].ActivateChildren();
                }
                else
                {
                    activation_queue.Add(name);
                }
            }
            // The list is sorted even when the activation was only queued; Update sorts again
            // after flushing.
            SortRenderablesByDistance();
        }

        public void deactivate(String name)
        {
            if (activated_renderables.Contains(name))
            {
                if (!running_update)
                {
                    activated_renderables.Remove(name);
                    all_renderables[name].isActivated = false;
                    all_renderables[name].Deactivate();
                    all_renderables[name].DectivateChildren();
                }
                else
                {
                    dectivation_queue.Add(name);
                }
            }
        }

        public void deactivate_all()
        {
            // Setting running_update makes each deactivate queue its name instead of removing it
            // from the list being enumerated. The renderables stay active until the next Update
            // flushes the queue.
            running_update = true;
            foreach (String act in activated_renderables)
            {
                deactivate(act);
            }
            running_update = false;
        }

        private void SortRenderablesByDistance()
        {
            sorted_renderable_names.Clear();
            renderable_names_and_distance.Clear();
            foreach (String name in activated_renderables)
            {
                renderable_names_and_distance.Add(name, all_renderables[name].distanceFromCamera);
            }
            // Larger distances come first, so nearer renderables are drawn later and end up on
            // top. OrderByDescending is stable, so equal distances keep their activation order.
            foreach (KeyValuePair<String, float> pair in renderable_names_and_distance.OrderByDescending(key => key.Value))
            {
                sorted_renderable_names.Add(pair.Key, pair.Value);
            }
        }

        public void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;

            // Every half second the frame count is doubled into frames per second. For example, 18
            // frames gives 36, below the minimum of 40, so objectDropCount goes up by one. 25
            // frames gives 50 and lowers it, never below 0. Subtracting 0.5 s rather than zeroing
            // keeps the leftover time.
            if (elapsedTime > TimeSpan.FromSeconds(.5))
            {
                elapsedTime -= TimeSpan.FromSeconds(.5);
                frameRate = frameCounter; frameRate *= 2;
                frameCounter = 0;

                if (frameRate < minimumFrameRate)
                {
                    objectDropCount++;
                }
                else
                {
                    objectDropCount--;
                    //drop less

                    if (objectDropCount < 0)
                    {
                        objectDropCount = 0;
                    }
                }
            }
            running_update = true;
            foreach (String act in activated_renderables)
            {
                // Calls made from a renderable's Update to activate, deactivate or unregister are
                // queued here, because running_update is set.
                all_renderables[act].Update(gameTime);
            }
            running_update = false;
            // The queues are flushed in the order activate, deactivate, unregister, with
            // running_update cleared so each call takes effect directly.
            foreach (String add in activation_queue)
            {
                activate(add);
            }
            activation_queue.Clear();
            foreach (String remove in dectivation_queue)
            {
                deactivate(remove);
            }
            dectivation_queue.Clear();
            foreach (String rem in unregister_queue)
            {
                unregister(rem);
            }
            unregister_queue.Clear();
            SortRenderablesByDistance();
        }

        public void Draw(GraphicsDeviceManager graphics, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Draw3D(graphics, gameTime);
            Draw2D(spriteBatch, gameTime);
            // frameCounter counts Draw calls, which the half-second measure in Update turns into a
            // frame rate.
            frameCounter++;
        }

        public void Draw2D(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // All 2D drawing shares one sprite batch, drawn immediately in sorted order. Draw
            // calls this after Draw3D, so 2D output lands over the 3D scene.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            foreach (KeyValuePair<String, float> pair in sorted_renderable_names)
            {
                if (all_renderables.ContainsKey(pair.Key))
                {
                    all_renderables[pair.Key].Draw2D(spriteBatch, gameTime);
                }
            }
            spriteBatch.End();
        }

        public void Draw3D(GraphicsDeviceManager graphics, GameTime gameTime)
        {
            graphics.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            graphics.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            graphics.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            // Drops go to the first droppable renderables in sorted order, which are the farthest
            // ones. With objectDropCount 2, the two farthest droppable ones call
            // DroppedForDrawDistance instead of Draw3D, and non-droppable ones are always drawn.
            int dropsLeft = objectDropCount;
            foreach (KeyValuePair<String, float> pair in sorted_renderable_names)
            {
                if (all_renderables.ContainsKey(pair.Key))
                {

                    if(dropsLeft > 0 && all_renderables[pair.Key].canDropForDrawDistance)
                    {
                        all_renderables[pair.Key].DroppedForDrawDistance();
                        dropsLeft--;
                    }
                    else
                    {
                        all_renderables[pair.Key].Draw3D(graphics, gameTime);
                    }
                }
            }
        }
    }
}
