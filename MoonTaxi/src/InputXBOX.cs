/*
 * Polls four gamepad slots each frame and turns their state into actions noted on a shared Input
 * object, tagged with the pad's player index. Update reads every slot, passes connected pads to
 * readGamePad, then saves the state in lastGamePadState. readGamePad uses that saved state to fire
 * face buttons only on the frame they go down, while directional input repeats every frame it is
 * held. Initialize seeds the saved states, so a button already held at startup is not taken as a
 * fresh press.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Moon_Taxi
{
    /// <summary>
    /// Reponsible for keeping track of the current state of the controller, and delivering signals
    /// to the main input handler.
    /// </summary>
    public class InputXBOX
    {
        public Input input;
        /// <summary>
        /// Shared by all pads and rewritten in every readGamePad call, so the PAUSE for the guide
        /// opening goes only with the first connected pad read in that frame.
        /// </summary>
        private bool guideVisible;
        /// <summary>
        /// Indexed 0 to 3 in PlayerIndex order; a slot keeps its last state after its pad
        /// disconnects, because only connected pads are written.
        /// </summary>
        private GamePadState[] lastGamePadState = new GamePadState[4];

        public InputXBOX( Input input )
        {
            this.input = input;
        }

        public void Initialize()
        {
            PlayerIndex playerIndex = PlayerIndex.One;
            for (int i = 0; i < 4; i++)
            {
                if( GamePad.GetState( playerIndex ).IsConnected == true)
                    lastGamePadState[i] = GamePad.GetState( playerIndex );
                playerIndex++;
            }
        }

        public void Update( GameTime gameTime )
        {
            PlayerIndex playerIndex = PlayerIndex.One;
            for ( int i = 0; i < 4; i++ )
            {
                GamePadState gamePadState = GamePad.GetState(playerIndex);
                if ( gamePadState.IsConnected == true )
                {
                    readGamePad( gameTime, gamePadState, i );
                    // The state just handled is saved after readGamePad, so edge detection
                    // compares against the previous frame.
                    lastGamePadState[i] = gamePadState;
                }
               
                playerIndex++;
            }
        }

        /// <summary>
        /// controllerNumber is the 0-based slot, cast back to PlayerIndex for each action, so 0
        /// becomes PlayerIndex.One.
        /// </summary>
        private void readGamePad( GameTime gameTime, GamePadState gamePadState, int controllerNumber )
        {
            float value = 0;

            // workarounds for edge cases, where a certain limit needs met before action is taken
            const float absoluteThreshold = 0.5f;

            // DPad
            if ( gamePadState.DPad.Up == ButtonState.Pressed )
                input.NoteAction( Input.actions.UP, (PlayerIndex)controllerNumber );
            // The D-pad and the stick can both note UP in one frame; D-pad presses carry no
            // strength.
            if ( gamePadState.ThumbSticks.Left.Y > 0 )
            {
                // Doubling and then clamping to 0.5..1 gives any tilt at least half strength: Y =
                // 0.1 gives 0.5, Y = 0.3 gives 0.6, and Y = 0.7 gives 1.
                value = MathHelper.Clamp( gamePadState.ThumbSticks.Left.Y * 2, absoluteThreshold, 1 );
                input.NoteAction( Input.actions.UP, value, (PlayerIndex)controllerNumber );
            }

            if ( gamePadState.DPad.Down == ButtonState.Pressed )
                input.NoteAction( Input.actions.DOWN, (PlayerIndex)controllerNumber );
            if ( gamePadState.ThumbSticks.Left.Y < 0 )
            {
                // Multiplying by -2 flips the negative axis, so DOWN gets a positive strength in
                // the same range as UP.
                value = MathHelper.Clamp( gamePadState.ThumbSticks.Left.Y * -2, absoluteThreshold, 1 );
                input.NoteAction( Input.actions.DOWN, value, (PlayerIndex)controllerNumber );
            }

            if ( gamePadState.DPad.Left == ButtonState.Pressed )
                input.NoteAction( Input.actions.LEFT, (PlayerIndex)controllerNumber );
            if ( gamePadState.ThumbSticks.Left.X < 0 )
            {
                value = MathHelper.Clamp( gamePadState.ThumbSticks.Left.X * -2, absoluteThreshold, 1 );
                input.NoteAction( Input.actions.LEFT, value, (PlayerIndex)controllerNumber );
            }

            if ( gamePadState.DPad.Right == ButtonState.Pressed )
                input.NoteAction( Input.actions.RIGHT, (PlayerIndex)controllerNumber );
            if ( gamePadState.ThumbSticks.Left.X > 0 )
            {
                    value = MathHelper.Clamp( gamePadState.ThumbSticks.Left.X * 2, absoluteThreshold, 1 );
                    input.NoteAction( Input.actions.RIGHT, value, (PlayerIndex)controllerNumber );
            }

            // Buttons
            if ( gamePadState.Buttons.Back == ButtonState.Pressed &&
                lastGamePadState[controllerNumber].Buttons.Back == ButtonState.Released )
                input.NoteAction( Input.actions.QUIT, (PlayerIndex)controllerNumber );

            // Like Back above, this fires only on the press edge: pressed now and released in the
            // state saved after the previous frame.
            if ( gamePadState.Buttons.B == ButtonState.Pressed &&
                lastGamePadState[controllerNumber].Buttons.B == ButtonState.Released )
                input.NoteAction( Input.actions.CANCEL, (PlayerIndex)controllerNumber );

            if ( gamePadState.Buttons.A == ButtonState.Pressed &&
                lastGamePadState[controllerNumber].Buttons.A == ButtonState.Released )
                input.NoteAction( Input.actions.SELECT, (PlayerIndex)controllerNumber );

            // One Start press notes two actions, SELECT and then PAUSE.
            if ( gamePadState.Buttons.Start == ButtonState.Pressed &&
                lastGamePadState[controllerNumber].Buttons.Start == ButtonState.Released )
            {
                input.NoteAction( Input.actions.SELECT, (PlayerIndex)controllerNumber );
                input.NoteAction( Input.actions.PAUSE, (PlayerIndex)controllerNumber );
            }

            // Send a PAUSE command when the guide comes up
            if ( !guideVisible && Guide.IsVisible )
            {
                input.NoteAction( Input.actions.PAUSE, (PlayerIndex)controllerNumber );
            }

            guideVisible = Guide.IsVisible;
        }
    }
}
