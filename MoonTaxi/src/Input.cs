using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System.Collections;

/**
 *   USER INPUT
 * 
 * This handles user input. In order to be added, it needs to
 * be added to the list of gamestates (or something else that
 * gets updated measurably often, so it can catch key
 * presses. 
 */

namespace Moon_Taxi
{
    public class Input
    {
        private bool locked;
        private string lockedBy = "";
        public bool invertY = false;


        public Input(SceneManager sceneManager)
        {
            this.sceneManager = sceneManager;
            inputKeyboard = new InputKeyboard(this);
            inputXbox = new InputXBOX(this);
            vibration = new Vibration();
        }

        public void Initialize()
        {
            inputEvents = new Queue<InputEvent>();
            inputKeyboard.Initialize();
            inputXbox.Initialize();
        }



        /**
         * These are events that have occurred since last update. If the raw event will not cut
         * it, a conversion has occurred.
         */
        public actions action;
        

        public enum actions {
            NONE = 0x00,
            UP,
            DOWN,
            LEFT,
            RIGHT,
            QUIT,
            CANCEL,
            FULLSCREEN,
            START,
            PAUSE,
            SELECT,
            INCREMENT,
            DECREMENT,
            TOGGLEFRAMELIMIT,
            TEST
        };

        public class InputEvent
        {
            public InputEvent() {}
            public actions type;
            public float percent;
            public PlayerIndex playerIndex;
        }


        public SceneManager sceneManager;
        InputKeyboard inputKeyboard;
        public InputXBOX inputXbox;


        public Queue<InputEvent> inputEvents; 


        public void Update(GameTime gameTime)
        {
            vibration.Update(gameTime);
            // The queue is cleared before the devices poll, so it only ever holds actions noted
            // during this frame.
            inputEvents.Clear();
            
            inputKeyboard.Update(gameTime);
            inputXbox.Update(gameTime);

            // Perform keypress methods that can happen outside of gamestates
            foreach (InputEvent inputEvent in inputEvents)
            {
                if (inputEvent.type == actions.FULLSCREEN)
                {
                    // toggle fullscreen
                    if (sceneManager.graphics.IsFullScreen) {
                        sceneManager.graphics.UseDesktopResolutionWindow();
                    } else {
                        sceneManager.graphics.UseDesktopResolutionFullscreen();
                    }

                    // The camera projection is rebuilt after the mode change because it reads the
                    // viewport aspect ratio, which the new resolution can alter.
                    sceneManager.graphics.ApplyChanges();
                    sceneManager.game.camera.ComputeProjection();

                }
            }
        }



        /// <summary>
        /// Called by Keyboard and Xbox controller to notify Input of 
        /// some action that can be used later.
        /// </summary>
        /// <param name="action"></param>
        public void NoteAction(actions action)
        {
            NoteAction(action, PlayerIndex.One);
        }        

        // This is called right after an event begins and happens again whenever it will repeat.  
        // These regularly occur during the game
        public void NoteAction(actions action, PlayerIndex playerIndex)
        {
            // While lockedPlayer is set, actions from any other PlayerIndex are dropped, not
            // queued.
            if(!lockedPlayer || playerIndex == lockedPlayerIndex)
            {
                InputEvent inputEvent = new InputEvent();
                inputEvent.type = action;
                inputEvent.percent = 1.0f;
                inputEvents.Enqueue(inputEvent);
                // The event is already queued here, but it is the same object, so the player index
                // set now is still seen when the queue is read.
                inputEvent.playerIndex = playerIndex;
            }
        }

        public void NoteAction(actions action, float quantity)
        {
            NoteAction(action, quantity, PlayerIndex.One);
        }

        /// <summary>
        /// Quantity is stored as the event's percent; the other overloads always store 1.0.
        /// </summary>
        public void NoteAction(actions action, float quantity, PlayerIndex playerIndex)
        {
            if(!lockedPlayer || playerIndex == lockedPlayerIndex)
            {
                InputEvent inputEvent = new InputEvent();
                inputEvent.type = action;
                inputEvent.percent = quantity;
                inputEvents.Enqueue(inputEvent);
                inputEvent.playerIndex = playerIndex;
            }
        }





        // The locks are for if the Input is supposed to be used only by one entity.
        // This allows the Input to be borrowed, and only returned by the right entity.

        public bool AcquireLock(string owner)
        {
            // Only a different owner is refused; the current owner can acquire again, and an
            // unlocked Input goes to whoever asks first.
            if (locked && lockedBy != owner)
            {
                return false;
            }
            lockedBy = owner;
            locked = true;
            return true;
        }

        public bool ReleaseLock(string owner)
        {
            // The lock owner, or anyone when nothing is locked, can release it; lockedBy stays set
            // after release but has no effect until locked is true again.
            if (locked && lockedBy != owner)
            {
                return false;
            }
            locked = false;
            return true;
        }

        public bool LockAquired(string owner)
        {
            // True only while locked and held by this exact owner string.
            if (locked && lockedBy == owner)
            {
                return true;
            }
            else return false;
        }

        public bool IsLocked
        {
            get
            {
                return locked;
            }
        }



        /// <summary>
        /// Change the player that will receive input commands
        /// </summary>
        public PlayerIndex lastImportantPlayerIndex;

        /// <summary>
        /// This is read only when lockedPlayer is true, and it is separate from the string lock
        /// above.
        /// </summary>
        public PlayerIndex lockedPlayerIndex;
        public bool lockedPlayer;

        public Vibration vibration;
    }
}
