// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework): the graphics device manager. It makes the
// (drawing-less) device at the preferred size and prints each display mode it sets while Run runs.
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceManager
    {
        private GraphicsDevice device;

        public GraphicsDeviceManager(Game game)
        {
            if (game == null)
            {
                throw new System.ArgumentNullException("game");
            }
            game.GraphicsDeviceManager = this;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            SynchronizeWithVerticalRetrace = true;
        }

        public int PreferredBackBufferWidth { get; set; }

        public int PreferredBackBufferHeight { get; set; }

        public bool IsFullScreen { get; set; }

        public bool SynchronizeWithVerticalRetrace { get; set; }

        /// <summary>
        /// Null until the game starts (Run or the first Tick).
        /// </summary>
        public GraphicsDevice GraphicsDevice
        {
            get { return device; }
        }

        /// <summary>
        /// Puts the preferred size and full screen setting into effect on the device, if it exists.
        /// </summary>
        public void ApplyChanges()
        {
            if (device == null)
            {
                return;
            }
            device.SetDisplay(PreferredBackBufferWidth, PreferredBackBufferHeight, IsFullScreen);
            PrintDisplay();
        }

        protected virtual void RankDevices(List<GraphicsDeviceInformation> foundDevices)
        {
        }

        internal void CreateDevice()
        {
            List<GraphicsDeviceInformation> found = new List<GraphicsDeviceInformation>();
            found.Add(new GraphicsDeviceInformation());
            RankDevices(found);
            device = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight, IsFullScreen);
            PrintDisplay();
        }

        private void PrintDisplay()
        {
            Terminal.Print("display " + device.Viewport.Width + "x" + device.Viewport.Height
                + (device.IsFullScreen ? " fullscreen" : " window"));
        }
    }

    /// <summary>
    /// A device the manager could create; the stand-in offers one, the default adapter's.
    /// </summary>
    public class GraphicsDeviceInformation
    {
    }
}
