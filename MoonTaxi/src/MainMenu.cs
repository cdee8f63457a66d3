/*
 * Runs the game's main menu as a state machine drawn over the current scene. Initialize fills one
 * label dictionary per menu and takes the "main menu" input lock. It must run before Update, which
 * reads those dictionaries, and LoadContent must run before Draw2D, which draws the logo. Each
 * frame, Update points operativeOptions at the current state's dictionary. While the lock is held
 * and the cooldown has run out, it handles one navigation event by moving cursor or by calling
 * back() or select(). The handlers change state and previousState, release the lock, switch scenes
 * and show or hide renderables. Draw2D lists operativeOptions with the cursor row highlighted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using static Moon_Taxi.Input;

namespace Moon_Taxi {
    /// <summary>
    /// Class for running the main menu. Manages transitions between sub menus
    /// and draws the various parts of the main menu.
    /// </summary>
    public class MainMenu : Renderable {
        /// <summary>
        /// Menu modes that decide which options dictionary is shown and how back() and select()
        /// respond. RESUMING hides the options in Draw2D and is set whenever the menu hands control
        /// to a scene switch. back() has no branch for CONFIRMING_ERASE or RESUMING, so cancel does
        /// nothing in those states.
        /// </summary>
        public enum states {
            TOP,
            OPTIONS,
            LEVEL_SELECT,
            IN_LEVEL,
            START_RESUMING,
            RESUMING,
            CONFIRMING_ERASE
        }
        
        private MoonTaxi game;
        /// <summary>
        /// Seconds of cooldown set after each handled input event. At 60 frames per second this
        /// skips about nine frames, so one held press moves the cursor once rather than on every
        /// frame.
        /// </summary>
        private float inputDelay = 0.15f;
        // options for each state
        private Dictionary<string, string> topLevelOptions;
        /// <summary>
        /// Each options dictionary maps a key, which the select handlers switch on, to the label
        /// Draw2D shows. Rows are drawn and picked in the dictionary's enumeration order, so the
        /// visible row number and ElementAt(cursor) refer to the same entry.
        /// </summary>
        private Dictionary<string, string> optionsOptions;
        private Dictionary<string, string> levelSelectOptions;
        private Dictionary<string, string> confirmOptions;
        private Dictionary<string, string> InLevelOptions;
        /// <summary>
        /// Refers to the dictionary for the current state. Update reassigns it every frame before
        /// reading input, and the cursor clamp, the selection and Draw2D all read it.
        /// </summary>
        private Dictionary<string, string> operativeOptions;
        // how far away from left edge the menu should start
        private float leftEdgePercent = 31;
        private states state = states.TOP;
        /// <summary>
        /// Menu that the options screen returns to on Back or cancel. Every handler that enters
        /// OPTIONS sets it first, to TOP, LEVEL_SELECT or IN_LEVEL.
        /// </summary>
        private states previousState = states.TOP;
        /// <summary>
        /// Event being processed in Update. The handlers keep it so their sign-in and purchase
        /// checks can read the player index of whoever pressed the button.
        /// </summary>
        private InputEvent currentInputEvent;
        /// <summary>
        /// Zero-based index of the highlighted row. It is reset to 0 whenever the menu moves
        /// between sub menus, so it starts on the first row of the new list.
        /// </summary>
        private int cursor = 0;
        private string cursorString = "";
        private float endingTimer = 0;        
        /// <summary>
        /// Remaining cooldown in seconds. Input is read only once it is zero or below, and it keeps
        /// counting down every frame.
        /// </summary>
        private float currentInputDelay = 0.0f;
        private Texture2D logoTexture;


        /// <summary>
        /// Main menu class, which holds the logic for handling main menus
        /// </summary>
        /// <param name="game"></param>
        public MainMenu(MoonTaxi game) {
            this.game = game;
            distanceFromCamera = -1;
        }


        /// <summary>
        /// Initializes the main menu settings for each state
        /// </summary>
        public void Initialize() {
            // Always starts from the top menu and claims the lock that Update checks before
            // reading any event. The half-second delay means input is only read once that time has
            // passed after opening.
            state = states.TOP;

            game.sceneManager.input.AcquireLock("main menu");
            currentInputDelay = 0.5f;

            // Initialize the options dictionaties for the top level states
            topLevelOptions = new Dictionary<string, string>();
            topLevelOptions.Add("start", "Start Game");
            // Purchase entries are added only in trial mode, and Update removes them again once
            // trial mode ends.
            if (Guide.IsTrialMode) {
                topLevelOptions.Add("purchase", "Purchase Game");
            }
            topLevelOptions.Add("options", "Options");
            topLevelOptions.Add("credits", "Credits");
            topLevelOptions.Add("quit", "Quit");

            // Initialize options dictionary for the options menu
            optionsOptions = new Dictionary<string, string>();
            if (game.sceneManager.input.invertY) {
                // The label carries the current setting; refreshInvertYAxis rewrites it after each
                // toggle.
                optionsOptions.Add("invert y-axis", "Invert Y-Axis: Yes");
            } else {
                optionsOptions.Add("invert y-axis", "Invert Y-Axis: No");
            }
            optionsOptions.Add("erase save", "Erase Save");
            optionsOptions.Add("back", "Back");

            // Initialize options dictionary for the level select menu
            levelSelectOptions = new Dictionary<string, string>();
            // In the level select menu the "start" key is labelled Resume and returns to the level
            // cards.
            levelSelectOptions.Add("start", "Resume");
            if (Guide.IsTrialMode) {
                levelSelectOptions.Add("purchase", "Purchase Game");
            }
            levelSelectOptions.Add("options", "Options");
            levelSelectOptions.Add("credits", "Credits");
            levelSelectOptions.Add("quit", "Quit");

            // Initialize options dictionary for the confirm erase menu
            confirmOptions = new Dictionary<string, string>();
            // Key "yes" triggers the erase in selectConfirmingErase; "no" goes back to the options
            // list.
            confirmOptions.Add("yes", "Yes. Wipe out my dust and words!");
            confirmOptions.Add("no", "No! I've come so far!");

            InLevelOptions = new Dictionary<string, string>();
            InLevelOptions.Add("start", "Resume");
            if (Guide.IsTrialMode) {
                InLevelOptions.Add("purchase", "Purchase Game");
            }
            InLevelOptions.Add("options", "Options");
            InLevelOptions.Add("credits", "Credits");
            InLevelOptions.Add("quit", "Quit Level");

            // The top list is shown until Update picks by state.
            operativeOptions = topLevelOptions;
        }

        public void LoadContent(ContentManager Content) {
            // Must be loaded before Draw2D, which draws this logo on every frame that the options
            // are visible.
            logoTexture = Content.Load<Texture2D>("logo");
        }

        
        /// <summary>
        /// Gets the current state of the menu screen
        /// </summary>
        /// <returns></returns>
        public states GetState() {
            return state;
        }

        /// <summary>
        /// Set the current menu state
        /// </summary>
        /// <param name="state"></param>
        public void SetState(states state) {
            this.state = state;
        }

        
        /// <summary>
        /// State destructor. Does cleanup for each type of state and exits the menu if applicable.
        /// </summary>
        private void back() {
            Curtain curtain = (Curtain)game.vis.all_renderables["curtain"];
            // Each branch that leaves the menu releases the input lock, hides the menu and clears
            // and hides the curtain that Update raised. OPTIONS instead returns to previousState
            // with the cursor on the first row.
            switch (state) {
                case states.TOP: 
                    game.sceneManager.input.ReleaseLock("main menu");
                    game.vis.deactivate("menu");
                    curtain.SetClear();
                    game.vis.deactivate("curtain");
                    break;
                case states.OPTIONS: 
                    cursor = 0; 
                    state = previousState;
                    break;
                case states.LEVEL_SELECT: 
                    game.sceneManager.input.ReleaseLock("main menu");
                    game.vis.deactivate("menu");
                    game.vis.activate("levelCards");
                    curtain.SetClear();
                    game.vis.deactivate("curtain");
                    break;
                // Leaving the pause menu also resumes the music and clears game.paused, the same
                // steps as choosing Resume.
                case states.IN_LEVEL: 
                    game.sceneManager.input.ReleaseLock("main menu");
                    game.vis.deactivate("menu");
                    MediaPlayer.Resume();
                    game.paused = false;
                    curtain.SetClear();
                    game.vis.deactivate("curtain");
                    break;
            }
        }

        
        /// <summary>
        /// Processes what to do when various options are selected based on the menu state
        /// </summary>
        /// <param name="name"></param>
        private void select(string name) {
            // Routes the chosen key to the handler for the current state. A key that the handler
            // does not list matches no case and does nothing.
            switch (state) {
                case states.TOP:
                    selectTopLevel(name);
                    break;
                case states.OPTIONS:
                    selectOptions(name);
                    break;
                case states.LEVEL_SELECT:
                    selectLevelSelect(name);
                    break;
                case states.CONFIRMING_ERASE:
                    selectConfirmingErase(name);
                    break;
                case states.IN_LEVEL:
                    selectInLevel(name);
                    break;
            }
        }

        
        /// <summary>
        /// Processes what to do when options are selected for the options menu
        /// </summary>
        /// <param name="name"></param>
        private void selectOptions(string name) {
            switch (name) {
                case "back": 
                    cursor = 0;
                    state = previousState;
                    break;
                case "erase save":
                    state = states.CONFIRMING_ERASE;
                    break;
                // Flips the setting, rewrites the visible label to match and stores the value in
                // the player data. That data is saved only outside trial mode.
                case "invert y-axis":
                    game.sceneManager.input.invertY = !game.sceneManager.input.invertY;
                    refreshInvertYAxis();
                    game.playerData.SetInvertYAxis(game.sceneManager.input.invertY);
                    if (!Guide.IsTrialMode) {
                        game.playerData.Save();
                    }
                    break;
                // Toggles between a desktop-resolution window and fullscreen. It then rebuilds the
                // camera projection after the new back buffer settings are applied.
                case "fullscreen":
                    if (game.sceneManager.graphics.IsFullScreen) {
                        game.sceneManager.graphics.UseDesktopResolutionWindow();
                    } else {
                        game.sceneManager.graphics.UseDesktopResolutionFullscreen();
                    }
                    game.sceneManager.graphics.ApplyChanges();
                    game.camera.ComputeProjection();
                    break;
            }
        }


        /// <summary>
        /// Refreshes the option about inverting the y-axis
        /// </summary>
        public void refreshInvertYAxis() {
            if (game.sceneManager.input.invertY) {
                optionsOptions["invert y-axis"] = "Invert Y-Axis: Yes";
            } else {
                optionsOptions["invert y-axis"] = "Invert Y-Axis: No";
            }
        }

        
        /// <summary>
        /// Processes what to do when options are selected for the confirm erase menu
        /// </summary>
        /// <param name="name"></param>
        private void selectConfirmingErase(string name) {
            switch (name) {
                // Erasing wipes the player data, releases the lock, switches scenes and resets the
                // dust pile. State ends as RESUMING, so Draw2D stops drawing options during the
                // switch.
                case "yes":
                    cursor = 0;
                    state = states.OPTIONS;
                    game.playerData.Erase();
                    state = states.RESUMING;
                    game.sceneManager.input.ReleaseLock("main menu");
                    // Switch(to, from): back to the title from level select.
                    game.sceneManager.Switch(SceneManager.sceneTypes.TITLE, SceneManager.sceneTypes.LEVEL_SELECT);

                    DustPile dustPile = (DustPile)game.vis.all_renderables["dustPile"];
                    dustPile.Reset();
                    break;
                // Declining returns to the options list with the first row highlighted.
                case "no":
                    cursor = 0;
                    state = states.OPTIONS;
                    break;
            }
        }
        
        
        /// <summary>
        /// Processes what to do when options are selected for the in level state
        /// </summary>
        /// <param name="name"></param>
        private void selectInLevel(string name) {
            Curtain curtain;
            switch (name) {
                // Resume takes the same steps as back() from IN_LEVEL: the lock is released, the
                // music resumes, the game is unpaused and the curtain is cleared and hidden.
                case "start":
                    game.vis.deactivate("menu");
                    game.sceneManager.input.ReleaseLock("main menu");
                    MediaPlayer.Resume();
                    game.paused = false;
                    curtain = (Curtain)game.vis.all_renderables["curtain"];
                    curtain.SetClear();
                    game.vis.deactivate("curtain");
                    break;
                case "options":
                    cursor = 0;
                    previousState = states.IN_LEVEL;
                    state = states.OPTIONS;
                    break;
                // Credits take over: the credits renderable is shown and initialized, while the
                // menu hides itself and gives up the input lock.
                case "credits":
                    Credits credits = (Credits)game.vis.all_renderables["credits"];
                    game.vis.activate("credits");
                    game.vis.deactivate("menu");
                    game.sceneManager.input.ReleaseLock("main menu");
                    credits.Initialize();
                    break;
                // Buying needs a signed-in profile at the pressing player's index that also has
                // the purchase privilege. Otherwise the sign-in guide opens with one pane and
                // online-only off, and the handler returns without opening the marketplace.
                case "purchase":
                    if (Gamer.SignedInGamers[currentInputEvent.playerIndex] == null) {
                        Guide.ShowSignIn(1, false);
                        return;
                    }
                    if (!Gamer.SignedInGamers[currentInputEvent.playerIndex].Privileges.AllowPurchaseContent) {
                        Guide.ShowSignIn(1, false);
                        return;
                    }

                    Guide.ShowMarketplace(currentInputEvent.playerIndex);
                    break;
                // Quitting a level removes all moon dust, hides the menu, switches to the level
                // select scene and unpauses the game.
                case "quit":                    
                    state = states.RESUMING;
                    game.sceneManager.input.ReleaseLock("main menu");                    
                    game.vis.deactivate("menu");
                    MoonDust dust = (MoonDust)game.vis.all_renderables["dust"];
                    dust.RemoveAllDust();
                    game.sceneManager.Switch(SceneManager.sceneTypes.LEVEL_SELECT, SceneManager.sceneTypes.TITLE);
                    game.paused = false;
                    break;
            }
        }

        
        /// <summary>
        /// Processes what to do when options are selected for the top level menu
        /// </summary>
        /// <param name="name"></param>
        private void selectTopLevel(string name) {
            Credits credits;
            switch (name) {
                case "start":
                    // Starting needs a signed-in profile on the pressing controller. Without one
                    // the sign-in guide opens and the menu stays where it is.
                    if (Gamer.SignedInGamers[currentInputEvent.playerIndex] == null) {
                        Guide.ShowSignIn(1, false);
                        return;
                    }

                    // Saved progress is loaded only outside trial mode.
                    if (!Guide.IsTrialMode) {
                        game.playerData.Load();
                    }

                    // From here input is tied to the controller that chose Start; the level select
                    // Quit option clears lockedPlayer again.
                    game.sceneManager.input.lockedPlayerIndex = currentInputEvent.playerIndex;
                    game.sceneManager.input.lockedPlayer = true;

                    state = states.RESUMING;
                    game.sceneManager.input.ReleaseLock("main menu");
                    game.sceneManager.Switch(SceneManager.sceneTypes.LEVEL_SELECT, SceneManager.sceneTypes.TITLE);
                    break;
                case "options":
                    // Options makes the same sign-in check and player data load as Start before
                    // showing the options list.
                    if (Gamer.SignedInGamers[currentInputEvent.playerIndex] == null) {
                        Guide.ShowSignIn(1, false);
                        return;
                    }

                    if (!Guide.IsTrialMode) {
                        game.playerData.Load();
                    }

                    cursor = 0;
                    previousState = states.TOP;
                    state = states.OPTIONS;
                    break;
                // Credits take over the screen and the input lock, as in the other menus.
                case "credits":
                    credits = (Credits)game.vis.all_renderables["credits"];
                    game.vis.activate("credits");
                    game.vis.deactivate("menu");
                    game.sceneManager.input.ReleaseLock("main menu");
                    credits.Initialize();
                    break;
                case "purchase":
                    if (Gamer.SignedInGamers[currentInputEvent.playerIndex] == null) {
                        Guide.ShowSignIn(1, false);
                        return;
                    }
                    if (!Gamer.SignedInGamers[currentInputEvent.playerIndex].Privileges.AllowPurchaseContent) {
                        Guide.ShowSignIn(1, false);
                        return;
                    }

                    Guide.ShowMarketplace(currentInputEvent.playerIndex);
                    break;
                case "quit":
                    game.Exit();
                    break;
            }
        }

        
        /// <summary>
        /// Processes what to do when options are selected for the level select menu
        /// </summary>
        /// <param name="name"></param>
        private void selectLevelSelect(string name) {
            Curtain curtain;
            Credits credits;
            switch (name) {
                // Resume releases the lock, hides the menu, shows the level cards and clears and
                // hides the curtain.
                case "start":
                    game.sceneManager.input.ReleaseLock("main menu");                    
                    game.vis.deactivate("menu");
                    game.vis.activate("levelCards");
                    curtain = (Curtain)game.vis.all_renderables["curtain"];
                    curtain.SetClear();
                    game.vis.deactivate("curtain");
                    break;
                case "options":
                    cursor = 0;
                    previousState = states.LEVEL_SELECT;
                    state = states.OPTIONS;
                    break;
                case "credits":
                    credits = (Credits)game.vis.all_renderables["credits"];
                    game.vis.activate("credits");
                    game.vis.deactivate("menu");
                    game.sceneManager.input.ReleaseLock("main menu");
                    credits.Initialize();
                    break;
                case "purchase":
                    if (Gamer.SignedInGamers[currentInputEvent.playerIndex] == null) {
                        Guide.ShowSignIn(1, false);
                        return;
                    }
                    if (!Gamer.SignedInGamers[currentInputEvent.playerIndex].Privileges.AllowPurchaseContent) {
                        Guide.ShowSignIn(1, false);
                        return;
                    }

                    Guide.ShowMarketplace(currentInputEvent.playerIndex);
                    break;
                case "quit":
                    // Going back to the title unties input from the single controller chosen at
                    // Start.
                    game.sceneManager.input.lockedPlayer = false;
                    state = states.RESUMING;
                    game.sceneManager.input.ReleaseLock("main menu");
                    game.sceneManager.Switch(SceneManager.sceneTypes.TITLE, SceneManager.sceneTypes.LEVEL_SELECT);
                    break;
            }
        }


        /// <summary>
        /// Updates variables for the main menu
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime) {
            // Frame time in seconds, used to count the input cooldown down.
            float ds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Curtain curtain = (Curtain)game.vis.all_renderables["curtain"];
            // While the menu is active, a curtain found in the clear state is set to 50 percent
            // and shown. back() and the exit handlers clear it again.
            if (curtain.state == Curtain.states.CLEAR) {
                curtain.SetPercent(50);
                game.vis.activate("curtain");
            }

            // Remove unnecessary menu items
            if (!Guide.IsTrialMode) { // if no purchase necessary
                // topLevelOptions serves as the marker: once trial mode ends, the purchase entry
                // is dropped from all three menus that had one. This happens once, since the
                // marker is gone afterwards.
                if (topLevelOptions.ContainsKey("purchase")) {
                    topLevelOptions.Remove("purchase");
                    InLevelOptions.Remove("purchase");
                    levelSelectOptions.Remove("purchase");
                }
            }

            // States not listed here, such as RESUMING, keep whichever dictionary was chosen last.
            switch (state) {
                case states.TOP:
                    operativeOptions = topLevelOptions;
                    break;
                case states.OPTIONS:
                    operativeOptions = optionsOptions;
                    break;
                case states.LEVEL_SELECT:
                    operativeOptions = levelSelectOptions;
                    break;
                case states.CONFIRMING_ERASE:
                    operativeOptions = confirmOptions;
                    break;
                case states.IN_LEVEL:
                    operativeOptions = InLevelOptions;
                    break;
            }

            // Input is read only while this menu holds the lock and the cooldown has run out.
            if (game.sceneManager.input.LockAquired("main menu")) {
                if (currentInputDelay <= 0.0f) {
                    // Process any select buttons pressed
                    foreach (InputEvent ev in game.sceneManager.input.inputEvents) {
                        // At most one event is acted on per frame. The first cancel, move or
                        // select event is handled, the cooldown restarts and the loop breaks;
                        // other event types are skipped.
                        currentInputEvent = ev;
                        // LEFT counts as back and RIGHT counts as select, so horizontal presses
                        // also navigate.
                        if (ev.type == actions.QUIT || ev.type == actions.LEFT || ev.type == actions.CANCEL) {
                            currentInputDelay = inputDelay;
                            back();
                            break;
                        }

                        if (ev.type == actions.DOWN) {
                            currentInputDelay = inputDelay;
                            cursor += 1;
                            break;
                        }

                        if (ev.type == actions.UP) {
                            currentInputDelay = inputDelay;
                            cursor -= 1;
                            break;
                        }

                        if (ev.type == actions.SELECT || ev.type == actions.RIGHT) {
                            // Records who made the choice before the handler runs.
                            game.sceneManager.input.lastImportantPlayerIndex = ev.playerIndex;
                            currentInputDelay = inputDelay;
                            // ElementAt walks the dictionary in the same order Draw2D uses for
                            // rows, so the highlighted label's key is the one selected.
                            select(operativeOptions.ElementAt(cursor).Key);
                            break;
                        }
                    }
                    // Stay in bounds of the menu
                    if (cursor < 0) {
                        // Clamp example with five options: DOWN from row 4 gives 5, which is set
                        // back to 4; UP from row 0 gives -1, which is set back to 0.
                        cursor = 0;
                    }
                    else if (cursor >= operativeOptions.Count() - 1) {
                        cursor = operativeOptions.Count() - 1;
                    }
                }
            }

            // Decremented every frame even while no input is read, so the half-second delay from
            // Initialize runs out whether or not the lock is held.
            currentInputDelay -= ds;
        }


        /// <summary>
        /// Renders the 2D parts of the menu
        /// </summary>
        public override void Draw2D(SpriteBatch spriteBatch, GameTime gameTime) {
            game.gui.SetSpriteBatch(spriteBatch);
            // Unselected rows use alpha 100 of 255, so only the highlighted row is fully opaque.
            Color unselectedColor = new Color(255, 255, 255, 100);
            Color selectedColor = new Color(255, 255, 255, 255);
            // Render the options
            int count = 0;
            // Nothing is drawn in RESUMING, while the menu hands over to another scene.
            if (state != states.RESUMING) {
                foreach (KeyValuePair<string, string> tuple in operativeOptions) {
                    if (cursor == count) {
                        // Positions are screen percentages: row n sits 50 + 8n percent down. With
                        // five options the rows fall at 50, 58, 66, 74 and 82 percent, all 31
                        // percent from the left, at text size 90.
                        game.gui.text(tuple.Value, new Vector2(leftEdgePercent, count * 8 + 50), 90, selectedColor);
                    } else {
                        game.gui.text(tuple.Value, new Vector2(leftEdgePercent, count * 8 + 50), 90, unselectedColor);
                    }
                    count += 1;
                }

                // The logo sits 15 percent down on the same left edge, at size 100.
                game.gui.image(logoTexture, new Vector2(leftEdgePercent, 15), 100, new Color(255, 255, 255, 255));
            }
        }
    }
}
