/*
 * Sets the back buffer size and the full-screen flag from the desktop display mode that was
 * current when the manager was built. That size is read once, in the constructor, and each of the
 * three setup methods only sets preferred values based on it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

public class CustomGraphicsDeviceManager : GraphicsDeviceManager
{
    public int originalHeight;
    public int originalWidth;

	public CustomGraphicsDeviceManager(Game game) 
        : base(game)
    {
        // These are read only here, so later calls keep sizing against this desktop mode even
        // after this class has changed the mode.
        originalHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
        originalWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
    }

    public void SetBestAvailableForXBOX()
    {
        // Only a display exactly 1080 lines tall gets 1920x1080. Any other height, larger ones
        // included, falls back to 1280x720.
        if (originalHeight == 1080)
        {
            PreferredBackBufferWidth = 1920;
            PreferredBackBufferHeight = 1080;
        }
        else
        {
            PreferredBackBufferWidth = 1280;
            PreferredBackBufferHeight = 720;
        }
        IsFullScreen = true;
    }

    public void UseDesktopResolutionWindow()
    {
        // Leaves a margin of 50 by 80 pixels. For example, a 1920x1080 desktop gives a 1870x1000
        // window.
        PreferredBackBufferHeight = originalHeight - 80;
        PreferredBackBufferWidth = originalWidth - 50;

        IsFullScreen = false;
    }

    public void UseDesktopResolutionFullscreen()
    {
        PreferredBackBufferHeight = originalHeight;
        PreferredBackBufferWidth = originalWidth;

        IsFullScreen = true;
    }

    protected override void RankDevices(
        List<GraphicsDeviceInformation> foundDevices)
    {
        base.RankDevices(foundDevices);

    }
}
