using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Moon_Taxi
{
    /// <summary>
    /// Keeps track of the keyboard and delivers its actions to the main input handler as player
    /// one. Arrow keys report every frame they are held; the other keys only on the frame they go
    /// down.
    /// </summary>
    public class InputKeyboard
    {
        public Input input;
        private KeyboardState lastKeyboardState;

        public InputKeyboard( Input input )
        {
            this.input = input;
        }

        public void Initialize()
        {
            lastKeyboardState = Keyboard.GetState();
        }

        public void Update( GameTime gameTime )
        {
            KeyboardState keyboardState = Keyboard.GetState();

            if ( keyboardState.IsKeyDown( Keys.Up ) )
                input.NoteAction( Input.actions.UP );
            if ( keyboardState.IsKeyDown( Keys.Down ) )
                input.NoteAction( Input.actions.DOWN );
            if ( keyboardState.IsKeyDown( Keys.Left ) )
                input.NoteAction( Input.actions.LEFT );
            if ( keyboardState.IsKeyDown( Keys.Right ) )
                input.NoteAction( Input.actions.RIGHT );

            if ( pressed( keyboardState, Keys.Enter ) )
                input.NoteAction( Input.actions.SELECT );
            if ( pressed( keyboardState, Keys.Escape ) )
                input.NoteAction( Input.actions.QUIT );
            if ( pressed( keyboardState, Keys.Back ) )
                input.NoteAction( Input.actions.CANCEL );
            if ( pressed( keyboardState, Keys.P ) )
                input.NoteAction( Input.actions.PAUSE );
            if ( pressed( keyboardState, Keys.F11 ) )
                input.NoteAction( Input.actions.FULLSCREEN );
            if ( pressed( keyboardState, Keys.OemPlus ) )
                input.NoteAction( Input.actions.INCREMENT );
            if ( pressed( keyboardState, Keys.T ) )
                input.NoteAction( Input.actions.TEST );

            lastKeyboardState = keyboardState;
        }

        // True only on the frame the key goes from up to down.
        private bool pressed( KeyboardState keyboardState, Keys key )
        {
            return keyboardState.IsKeyDown( key ) && lastKeyboardState.IsKeyUp( key );
        }
    }
}
