/*
 * Runs the game's top-level loop as an XNA Game. It owns the shared state: the player ship, map,
 * camera, menus, the mission, ship and mail lists, and the storage container. Each frame, Update
 * steps through Start, Title, Menu, Mission, Pause, GameOver and Credits by testing currentState
 * in a fixed order, so a block that changes the state lets a later block act on it in the same
 * frame. LoadContent builds the starting campaign and also serves as a full reset. LaunchMission
 * rebuilds per-mission content, builds the map from a pixel image through LoadMap and places the
 * player ship. Draw renders the active screen into an 800x600 render target, then stretches that
 * target onto the back buffer.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using AdventureRpg;
using StarCross;

namespace SpaceAdventure
{
    /// <summary>
    /// The public fields are handed to the Title, Menu and System calls, several of them by ref, so
    /// those classes can replace the lists and container this class holds.
    /// </summary>
    public class Main : Game
    {
        /// <summary>
        /// The top-level screen. Update and Draw test it in a chain of if blocks rather than a
        /// switch, so a transition made in an earlier block is seen by later blocks in the same
        /// frame.
        /// </summary>
        public enum CurrentState
        {
            Start,
            Title,
            Mission,
            Menu,
            GameOver,
            Pause,
            Credits
        }

        /// <summary>
        /// Named difficulty levels. Initialize pairs the default Pilot with the separate static
        /// float difficulty set to 2.0.
        /// </summary>
        public enum Difficulty
        {
            Rookie,
            Pilot,
            Lancer
        }

        GraphicsDeviceManager graphics;
        SpriteBatch batch;

        /// <summary>
        /// Storage device manager registered as a game component. Its Device is polled every Update
        /// and passed to Title, Menu and System for saving and loading.
        /// </summary>
        public StorageDeviceManager deviceManager;

        public Ship player;
        /// <summary>
        /// Replaced by LoadMap at every mission launch. Update and Draw only use it in the Mission
        /// and Pause states.
        /// </summary>
        public Map map;
        public Camera camera;
        public Font font;
        /// <summary>
        /// Created by the field initialisers, before the constructor body runs. Update ticks both
        /// its audio engine and the object itself every frame.
        /// </summary>
        public TEA.Sound sound = new TEA.Sound();

        /// <summary>
        /// Holds credits, save slots, the selected ship and the menu window art. LoadContent
        /// replaces it with a new instance.
        /// </summary>
        public System system;
        public Menu menu;
        public Title title;
        /// <summary>
        /// Stays null until LoadCredits creates it, and the Credits branches of Update and Draw are
        /// only reached after that call.
        /// </summary>
        public Credits credits = null;

        public List<Mission> missions;
        public List<Ship> ships;
        public List<Ship> storeShips;
        public List<Mail> mails;

        public CurrentState currentState;
        public static Difficulty currentDifficulty;

        public static int controllerConfig = 0;
        /// <summary>
        /// Milliseconds left before pause can be toggled again. Update subtracts the frame time and
        /// clamps it at 0, and every pause or resume sets it back to 500.
        /// </summary>
        public int pauseTimer;
        
        public static string storagePath;
        /// <summary>
        /// The opened storage container, passed by ref into Title, Menu and System so they can
        /// replace it.
        /// </summary>
        public StorageContainer container;
        /// <summary>
        /// A separate content manager for per-mission assets. LaunchMission disposes and recreates
        /// it, which drops the previous mission's textures while fonts and menu art loaded through
        /// Content stay in memory.
        /// </summary>
        public ContentManager missionContent;
        /// <summary>
        /// The pad chosen on the Start screen. After Start, all pad input and the storage prompt
        /// use this index.
        /// </summary>
        public PlayerIndex pIndex;
        /// <summary>
        /// Static, and refreshed from the Guide at the top of every Update.
        /// </summary>
        public static bool trialMode;
        public static float difficulty;

        public static bool saveMe = false;
        public Texture2D screen;
        /// <summary>
        /// Destination rectangle for the final copy of the render target to the screen. Initialize
        /// sets it to 800x600.
        /// </summary>
        public static Rectangle screenSize;
        /// <summary>
        /// Off-screen surface that every screen draws into before it is copied to the back buffer.
        /// </summary>
        private RenderTarget2D target;

        /// <summary>
        /// The GamerServicesComponent is what lets Update query Guide.IsTrialMode. The two storage
        /// events fire when the player dismisses the device selector or the chosen device is
        /// removed.
        /// </summary>
        public Main()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            missionContent = new ContentManager(Content.ServiceProvider,Content.RootDirectory);

            storagePath = "NovaLancer";
            Components.Add(new GamerServicesComponent(this));
            deviceManager = new StorageDeviceManager(this);
            Components.Add(deviceManager);
            deviceManager.DeviceSelectorCanceled += DeviceSelectorCanceled;
            deviceManager.DeviceDisconnected += DeviceDisconnected;
           
        }

        /// <summary>
        /// When the storage device goes away, this moves the menu's System screen or the title's
        /// Loading screen back to its hub. On the Start screen only the event response is set,
        /// since no device has been prompted for yet.
        /// </summary>
        private void DeviceDisconnected(object sender, StorageDeviceEventArgs e)
        {
            e.EventResponse = StorageDeviceSelectorEventResponse.Force;
            if (currentState != CurrentState.Start)
            {
                if (currentState == CurrentState.Menu && menu.currentState == Menu.CurrentState.System)
                {
                    menu.currentState = Menu.CurrentState.Hub;
                }
                if (currentState == CurrentState.Title && title.currentState == Title.CurrentState.Loading)
                {
                    title.currentState = Title.CurrentState.Hub;
                }
            }
        }

        /// <summary>
        /// Applies the same hub rollback as DeviceDisconnected, for when the player closes the
        /// device selector without choosing a device.
        /// </summary>
        private void DeviceSelectorCanceled(object sender, StorageDeviceEventArgs e)
        {
            e.EventResponse = StorageDeviceSelectorEventResponse.Force;
            if (currentState != CurrentState.Start)
            {
                if (currentState == CurrentState.Menu && menu.currentState == Menu.CurrentState.System)
                {
                    menu.currentState = Menu.CurrentState.Hub;
                }
                if (currentState == CurrentState.Title && title.currentState == Title.CurrentState.Loading)
                {
                    title.currentState = Title.CurrentState.Hub;
                }
            }
        }

        /// <summary>
        /// Runs once before the first frame. base.Initialize calls LoadContent, so menus, fonts and
        /// lists exist by the first Update.
        /// </summary>
        protected override void Initialize()
        {
            graphics.IsFullScreen = false;
            Window.Title = "Nova Lancer";
            graphics.ApplyChanges();
            currentState = CurrentState.Start;

            // The game always draws at 800x600. The render target below matches that size, with
            // one mip level and colour format.
            screenSize = new Rectangle(0, 0, 800, 600);
            target = new RenderTarget2D(graphics.GraphicsDevice, 800, 600, 1, SurfaceFormat.Color);
            currentDifficulty = Difficulty.Pilot;
            difficulty = 2.0f;
            
            base.Initialize();
        }

        /// <summary>
        /// Builds the opening campaign: one mission, one mail, one owned ship and one store ship,
        /// plus a new System, Menu, Title and Camera. Update calls it again when returning to the
        /// title or after a failed load, which discards all in-memory progress. ContentManager
        /// caches assets by name, so the repeated Content.Load calls reuse the fonts and textures
        /// already loaded.
        /// </summary>
        protected override void LoadContent()
        {
            missions = new List<Mission>();
            mails = new List<Mail>();

            mails.Add(new Mail("New Recruit"));
            
            ships = new List<Ship>();
            ships.Add(new Ship("Beam"));

            storeShips = new List<Ship>();
            
            storeShips.Add(new Ship("Beam"));
            
            system = new System();
            system.windowTex = Content.Load<Texture2D>("Backgrounds/MenuScreen");
            system.cursorTex = Content.Load<Texture2D>("Backgrounds/StarParticle");

            menu = new Menu();
            title = new Title();
            camera = new Camera();
            batch = new SpriteBatch(GraphicsDevice);
            font = new Font(new Color(200, 200, 255));

            font.small = Content.Load<SpriteFont>("Fonts/small");
            font.medium = Content.Load<SpriteFont>("Fonts/medium");
            font.large = Content.Load<SpriteFont>("Fonts/large");
            font.xLarge = Content.Load<SpriteFont>("Fonts/xLarge");

            missions.Add(new Mission("Training Zone"));
                                    
        }

        protected override void UnloadContent()
        {
            
        }

        /// <summary>
        /// Per-frame logic. Shared timers, trial status, device checks and input are handled first,
        /// then each state block runs in order. For example, switching from Start to Title lets
        /// title.Update run in the same frame. A switch from Mission to Pause reaches the Pause
        /// block with pauseTimer already at 500, so the same Start press cannot resume.
        /// </summary>
        protected override void Update(GameTime gametime)
        {
            menu.UpdateTimer(gametime);
            sound.audio_engine.Update();
            sound.Update(gametime);
            // Example: starting from 500 with 16 ms frames, the timer reaches 0 after about 32
            // frames. The clamp keeps it from going negative, so the == 0 checks below still
            // match.
            pauseTimer -= gametime.ElapsedGameTime.Milliseconds;
            if (pauseTimer <= 0)
            {
                pauseTimer = 0;
            }
            
            trialMode = false;

            if (Guide.IsTrialMode)
            {
                trialMode = true;
            }

            
            // Once past Start, a device that was chosen but is no longer connected triggers a new
            // prompt and the same hub rollback as the storage event handlers.
            if(currentState!=CurrentState.Start)
            if (deviceManager.Device!=null && !deviceManager.Device.IsConnected)
            {
                deviceManager.PromptForDevice();
                if (currentState == CurrentState.Menu && menu.currentState == Menu.CurrentState.System)
                {
                    menu.currentState = Menu.CurrentState.Hub;
                }
                if (currentState == CurrentState.Title && title.currentState == Title.CurrentState.Loading)
                {
                    title.currentState = Title.CurrentState.Hub;
                }
            }

            // Until a pad is chosen on the Start screen, pad input comes from player one.
            KeyboardState kbState = Keyboard.GetState();
            GamePadState gpState = GamePad.GetState(PlayerIndex.One);
            if (currentState != CurrentState.Start)
            {
                gpState = GamePad.GetState(pIndex);                
            }

            // These menu hub commands are handled before menu.Update runs this frame. Row 6 resets
            // everything through LoadContent and returns to the title, and row 7 quits the game.
            if (currentState == CurrentState.Menu)
            {
                if (menu.currentState == Menu.CurrentState.Hub)
                {
                    if (kbState.IsKeyDown(Keys.Enter) || gpState.IsButtonDown(Buttons.A))
                    {
                        if (menu.pos[0].Y == 6)
                        {
                            LoadContent();
                            currentState = CurrentState.Title;
                            sound.PlayMusic("Opening");

                        }
                        if (menu.pos[0].Y == 7)
                        {
                            Exit();
                        }
                    }
                }
            }
            
            // Space or any pad's Start button leaves the Start screen. The pad checks run from One
            // to Four and each one overwrites pIndex, so if several are held the highest-numbered
            // pad wins. With Space alone, pIndex keeps its default of PlayerIndex.One. The storage
            // prompt is then shown for that pad.
            if (currentState == CurrentState.Start)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.Space)
                    || GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed
                    || GamePad.GetState(PlayerIndex.Two).Buttons.Start == ButtonState.Pressed
                    || GamePad.GetState(PlayerIndex.Three).Buttons.Start == ButtonState.Pressed
                    || GamePad.GetState(PlayerIndex.Four).Buttons.Start == ButtonState.Pressed)
                {
                    if (GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed)
                    {
                        pIndex = PlayerIndex.One;
                    }
                    if (GamePad.GetState(PlayerIndex.Two).Buttons.Start == ButtonState.Pressed)
                    {
                        pIndex = PlayerIndex.Two;
                    }
                    if (GamePad.GetState(PlayerIndex.Three).Buttons.Start == ButtonState.Pressed)
                    {
                        pIndex = PlayerIndex.Three;
                    }
                    if (GamePad.GetState(PlayerIndex.Four).Buttons.Start == ButtonState.Pressed)
                    {
                        pIndex = PlayerIndex.Four;
                    }
                    deviceManager.PlayerToPrompt = pIndex;
                    
                    deviceManager.PromptForDevice();
                    sound.PlayMusic("Opening");

                    currentState = CurrentState.Title;
                }
             }

            // A press only counts once title.timer is 0. Each press handled on the Loading screen
            // sets the timer back to clickDelay.
            if (currentState == CurrentState.Title)
            {
                title.Update(gametime, pIndex, system, ref container, deviceManager, sound);
                if (title.timer == 0)
                {
                    if (kbState.IsKeyDown(Keys.Enter) || gpState.IsButtonDown(Buttons.A))
                    {
                        // Confirming a difficulty goes straight to the menu, keeping the lists
                        // LoadContent built.
                        if (title.currentState == Title.CurrentState.SelectDifficulty)
                        {
                            currentState = CurrentState.Menu;
                            sound.PlayMusic("QuietTone");

                        }
                        if (title.currentState == Title.CurrentState.Hub)
                        {
                            // Hub rows: 2 quits, and 3 opens the credits with lastMenu 0 so they
                            // return to the title.
                            if (title.pos.Y == 2)
                            {
                                Exit();
                            }
                            if (title.pos.Y == 3)
                            {
                                LoadCredits(0);
                            }
                        }
                        if (title.currentState == Title.CurrentState.Loading)
                        {
                            // A slot whose hours_played is 0 is treated as empty and is not
                            // loaded. System.Load fills the lists, menu and container by ref. If
                            // it throws, everything is rebuilt through LoadContent and the cursor
                            // returns to the top slot, leaving currentState on Title.
                            if (system.saveFiles[(int)title.pos.Y].hours_played != 0)
                            {
                                try
                                {
                                    system.Load((int)title.pos.Y, ref container, deviceManager, ref missions, ref menu,
                                                ref storeShips, ref mails, ref ships);
                                    currentState = CurrentState.Menu;
                                    sound.PlayMusic("QuietTone");
                                }
                                catch
                                {
                                    LoadContent();
                                    title.timer = title.clickDelay;
                                    title.pos.Y = 0;

                                }
                            }
                            // Any confirm on the Loading screen restarts the click delay, whether
                            // or not a slot was loaded.
                            title.timer = title.clickDelay;                            
                        }                        
                    }
                }
            }

            // While any active mission is complete, the player, camera and map stop updating. The
            // scene stays frozen until the result is confirmed.
            if (currentState == CurrentState.Mission)
            {
                bool done = false;
                for (int i = 0; i < missions.Count; i++)
                {
                    if (missions[i].isActive && missions[i].isComplete)
                    {
                        done = true;
                    }
                }

                if (!done)
                {
                    player.Update(gametime, pIndex, map, sound);
                    camera.Update(player.pos);
                    map.Update(gametime, player, sound);

                    // Armor at or below 0 ends the run. The GameOver block later in this same
                    // Update then sees the new state.
                    if (player.armor <= 0)
                    {
                        currentState = CurrentState.GameOver;
                    }

                    // Pauses when the pad is unplugged, the storage device is disconnected or
                    // Start is pressed. This only happens after the 500 ms gap since the last
                    // pause toggle has run out.
                    if (pauseTimer == 0)
                    {
                            if(!gpState.IsConnected||!deviceManager.Device.IsConnected||gpState.IsButtonDown(Buttons.Start))
                            {
                            currentState = CurrentState.Pause;
                            pauseTimer = 500;
                        }
                    }
                }
                // Active missions keep updating even while the scene is frozen, so a completed
                // mission can be confirmed here with Enter or Start.
                for (int i = 0; i < missions.Count; i++)
                {
                    if (missions[i].isActive)
                    {
                        missions[i].Update(gametime, pIndex, map, system); 
                        if (missions[i].isComplete)
                        {
                            if (kbState.IsKeyDown(Keys.Enter) || gpState.IsButtonDown(Buttons.Start))
                            {
                                missions[i].isActive = false;
                                missions[i].isComplete = false;
                                // Reward example: with 200 points and a rewardCredits of 1000, a
                                // first clear adds 1200 credits, while a virtual replay adds 200 +
                                // 1000/2 = 700.
                                if (!missions[i].isVr)
                                {
                                    system.credits += missions[i].currentPoints + missions[i].rewardCredits;
                                }
                                else
                                {
                                    system.credits += missions[i].currentPoints + missions[i].rewardCredits/2;
                                }
                                // Returns to the menu hub with the cursor on the top row, and
                                // restarts menu.timer so menu input waits for clickDelay again.
                                menu.currentState = Menu.CurrentState.Hub;
                                menu.layer = 0;
                                menu.pos[menu.layer].Y = 0;
                                menu.timer = menu.clickDelay;
                                currentState = CurrentState.Menu;
                                // Unlocks happen only on a non-virtual clear and are matched by
                                // the mission's name, so each name here must equal the string the
                                // mission was created with. The first two steps are available in
                                // trial mode; everything after Pirate Clean Up requires the full
                                // game.
                                if (!missions[i].isVr)
                                {
                                    if (missions[i].name == "Training Zone")
                                        {
                                            mails.Add(new Mail("Initiation"));
                                            missions.Add(new Mission("Pirate Clean Up"));
                                            missions.Add(new Mission("Last Paycheck"));
                                        }
                                    if (missions[i].name == "Pirate Clean Up")
                                        {
                                            mails.Add(new Mail("Urgent Request"));
                                            storeShips.Add(new Ship("TearDrop"));
                                            missions.Add(new Mission("Remote Recon"));
                                            missions.Add(new Mission("Urgent Request"));
                                        }
                                    if (!trialMode)
                                    {

                                        if (missions[i].name == "Urgent Request")
                                        {
                                            mails.Add(new Mail("My Thanks"));
                                            mails.Add(new Mail("New Rank"));
                                            storeShips.Add(new Ship("BeamMk2"));
                                            storeShips.Add(new Ship("Beetle"));
                                            missions.Add(new Mission("Intimidation"));
                                            missions.Add(new Mission("Salvage"));
                                        }
                                        if (missions[i].name == "Intimidation")
                                        {
                                            mails.Add(new Mail("Opportunity"));
                                            storeShips.Add(new Ship("TearDropMk2"));
                                            missions.Add(new Mission("A Strong Defense"));
                                            missions.Add(new Mission("The Prototype"));
                                        }
                                        if (missions[i].name == "The Prototype")
                                        {
                                            mails.Add(new Mail("Remember Me"));
                                            mails.Add(new Mail("Be Careful"));
                                            storeShips.Add(new Ship("Sparrow"));                                            
                                            missions.Add(new Mission("Remember Me"));
                                        }
                                        if (missions[i].name == "Remember Me")
                                        {
                                            mails.Add(new Mail("Nicely Done"));
                                            storeShips.Add(new Ship("Bat"));
                                            storeShips.Add(new Ship("BeetleMk2"));
                                            missions.Add(new Mission("Rival Investment"));
                                            missions.Add(new Mission("The PrototypeMk2"));                                            
                                        }
                                        if (missions[i].name == "The PrototypeMk2")
                                        {
                                            mails.Add(new Mail("Troubling Reports"));
                                            storeShips.Add(new Ship("SparrowMk2"));                                            
                                            missions.Add(new Mission("Missing Reports"));
                                        }
                                        if (missions[i].name == "Missing Reports")
                                        {                                            
                                            missions.Add(new Mission("Interception"));
                                        }
                                        if (missions[i].name == "Interception")
                                        {
                                            mails.Add(new Mail("Truth"));
                                            mails.Add(new Mail("Viral Threat"));
                                            storeShips.Add(new Ship("BatMk2"));
                                            missions.Add(new Mission("Truth"));
                                        }
                                        if (missions[i].name == "Truth")
                                        {
                                            mails.Add(new Mail("More Than A Virus"));
                                            mails.Add(new Mail("Deception"));
                                            storeShips.Add(new Ship("BeamMk3"));                                            
                                            missions.Add(new Mission("Sabotage"));
                                            missions.Add(new Mission("Uneasy Alliance"));
                                        }
                                        if (missions[i].name == "Uneasy Alliance")
                                        {                                            
                                            storeShips.Add(new Ship("BatMk3"));
                                            storeShips.Add(new Ship("TearDropMk3"));
                                            missions.Add(new Mission("Triple Alliance"));
                                        }
                                        if (missions[i].name == "Triple Alliance")
                                        {
                                            mails.Add(new Mail("Getting Close"));
                                            mails.Add(new Mail("I Am Worried"));
                                            storeShips.Add(new Ship("BeetleMk3"));
                                            missions.Add(new Mission("Final Front"));
                                            missions.Add(new Mission("The PrototypeMk3"));
                                        }
                                        if (missions[i].name == "The PrototypeMk3")
                                        {
                                            mails.Add(new Mail("Savior"));
                                            storeShips.Add(new Ship("SparrowMk3"));                                            
                                            missions.Add(new Mission("Savior"));
                                        }
                                        if (missions[i].name == "Savior")
                                        {
                                            mails.Add(new Mail("Nullify"));
                                            mails.Add(new Mail("Exterminate"));                                            
                                            missions.Add(new Mission("Nullify"));
                                            missions.Add(new Mission("Exterminate"));
                                        }
                                        // Nullify and Exterminate are alternative final missions.
                                        // Clearing one removes the other from the list, unlocks
                                        // the same two Omega ships and opens the end credits with
                                        // lastMenu 1, so they return to the menu.
                                        if (missions[i].name == "Nullify")
                                        {
                                            for (int x = 0; x < missions.Count; x++)
                                            {
                                                if (missions[x].name == "Exterminate")
                                                {
                                                    missions.Remove(missions[x]);
                                                }
                                            }
                                            mails.Add(new Mail("Sanctuary"));
                                            storeShips.Add(new Ship("Omega"));
                                            storeShips.Add(new Ship("OmegaMk2"));
                                            // LoadCredits sets the Credits state after Menu was
                                            // set above, so the credits are what shows next.
                                            LoadCredits(1);

                                        }
                                        if (missions[i].name == "Exterminate")
                                        {
                                            for (int x = 0; x < missions.Count; x++)
                                            {
                                                if (missions[x].name == "Nullify")
                                                {
                                                    missions.Remove(missions[x]);
                                                }
                                            }
                                            mails.Add(new Mail("The Hero"));
                                            storeShips.Add(new Ship("Omega"));
                                            storeShips.Add(new Ship("OmegaMk2"));
                                            LoadCredits(1);
                                        }
                                    }
                                }
                                // Every cleared mission is flagged virtual, so replays pay half
                                // the reward and unlock nothing. If indexing with i throws, the
                                // last mission in the list is flagged instead.
                                try
                                {
                                    missions[i].isVr = true;
                                }
                                catch
                                {
                                    missions[missions.Count - 1].isVr = true;                                    
                                }
                                sound.PlayMusic("QuietTone");
                            }
                        }
                    }
                }
            }

            // Escape or Start resumes and restarts the 500 ms gap. Because && binds tighter than
            // ||, either Delete alone or both thumbsticks pressed together self-destruct to
            // GameOver with an explosion sound.
            if (currentState == CurrentState.Pause)
            {
                if (pauseTimer == 0)
                {
                    if (kbState.IsKeyDown(Keys.Escape) || gpState.IsButtonDown(Buttons.Start))
                    {
                        currentState = CurrentState.Mission;
                        pauseTimer = 500;
                    }
                    if (kbState.IsKeyDown(Keys.Delete) || gpState.IsButtonDown(Buttons.LeftStick) && gpState.IsButtonDown(Buttons.RightStick))
                    {
                        currentState = CurrentState.GameOver;
                        sound.PlaySfx("Explosion");
                    }
                }
            }

            // After menu.Update, a confirm on layer 1 of MissionSelect launches the mission at
            // index pos[0].Y, the hub-layer row, and then zeroes that mission's clock.
            if (currentState == CurrentState.Menu)
            {
                menu.Update(gametime, pIndex, missions, menu, ref container, deviceManager, system, ships, mails, storeShips, sound);
                if (menu.timer == 0)
                {
                    if (kbState.IsKeyDown(Keys.Enter) || gpState.IsButtonDown(Buttons.A))
                    {
                        if (menu.currentState == Menu.CurrentState.MissionSelect)
                        {
                            if (menu.layer == 1)
                            {
                                LaunchMission((int)menu.pos[0].Y);
                                missions[(int)menu.pos[0].Y].hours = 0;
                                missions[(int)menu.pos[0].Y].minutes = 0;
                                missions[(int)menu.pos[0].Y].seconds = 0;

                            }
                        }
                    }
                }
            }

            // Escape or Back rebuilds everything through LoadContent and returns to the title.
            // Enter or Start returns to the menu hub with progress kept, and deactivates every
            // mission so none is updated or drawn.
            if (currentState == CurrentState.GameOver)
            {
                if (kbState.IsKeyDown(Keys.Escape) || gpState.IsButtonDown(Buttons.Back))
                {
                    LoadContent();
                    currentState = CurrentState.Title;
                    sound.PlayMusic("Opening");
                }
                if (kbState.IsKeyDown(Keys.Enter) || gpState.IsButtonDown(Buttons.Start))
                {
                    currentState = CurrentState.Menu;
                    menu.currentState = Menu.CurrentState.Hub;
                    menu.layer = 0;
                    menu.pos[menu.layer].Y = 0;
                    menu.timer = menu.clickDelay;
                    foreach (Mission m in missions)
                    {
                        if (m.isActive)
                        {
                            m.isActive = false;
                        }
                    }
                    sound.PlayMusic("QuietTone");          
                }
            }
            // lastMenu records where the credits were opened from: 0 returns to the title and 1
            // returns to the menu.
            if (currentState == CurrentState.Credits)
            {
                credits.Update(gametime, pIndex);
                if (credits.isDone)
                {
                    if (credits.lastMenu == 0)
                    {
                        currentState = CurrentState.Title;
                    }
                    if (credits.lastMenu == 1)
                    {
                        currentState = CurrentState.Menu;
                    }
                }
            }
            base.Update(gametime);
        }

        /// <summary>
        /// Draws the current state into the render target, each screen in its own sprite batch. It
        /// then switches back to the back buffer and stretches the target over screenSize.
        /// </summary>
        protected override void Draw(GameTime gametime)
        {
            graphics.GraphicsDevice.SetRenderTarget(0, target);
            
            GraphicsDevice.Clear(Color.Black);
            if (currentState == CurrentState.Start)
            {
                batch.Begin(SpriteBlendMode.AlphaBlend);
                font.Draw(batch, font.xLarge, "Nova Lancer", new Vector2(256, 256));
                font.Draw(batch, font.large, "Press Start", new Vector2(304, 320));
                if (trialMode)
                {
                    font.Draw(batch, font.small, "Trial Mode:  Saving and Loading Disabled, Missions Restricted",
                              new Vector2(32, 384));
                }
                batch.End();
            }
            if (currentState == CurrentState.Title)
            {
                batch.Begin(SpriteBlendMode.AlphaBlend);
                title.Draw(batch, system, font);
                batch.End();
            }
            // Pause draws the frozen mission underneath its overlay text. Layers go back to front:
            // background, player, map objects, map particles, weapon shots, waypoints, the stats
            // bar and the active mission's HUD.
            if (currentState == CurrentState.Mission || currentState == CurrentState.Pause)
            {
                batch.Begin(SpriteBlendMode.AlphaBlend);
                map.DrawBackground(batch, camera);
                player.Draw(batch, camera, map.shieldTex);
                map.Draw(batch, camera, font,player);
                map.DrawParticles(batch, player);
                foreach (Weapon w in player.weapons)
                {
                    w.DrawParticles(batch, camera);
                }
                foreach (EnemyShip e in map.enemyShips)
                {
                    foreach (Weapon w in e.weapons)
                    {
                        w.DrawParticles(batch, camera);
                    }
                }
                foreach (WayPoint o in map.objectives)
                {
                    o.Draw(batch, camera, map.waypointTex);
                }
                map.DrawStats(batch, player, map, font);
                foreach (Mission m in missions)
                {
                    if (m.isActive)
                    {
                        m.Draw(batch, font, system, map.score, map.boundary);
                    }
                }
                if (currentState == CurrentState.Pause)
                {
                    font.Draw(batch, font.xLarge, "--Game Paused--", new Vector2(224, 224));
                    font.Draw(batch, font.large, "Press Both ThumbSticks To Self Destruct", new Vector2(128, 320));
                }
                batch.End();
            }
            if (currentState == CurrentState.Menu)
            {
                batch.Begin(SpriteBlendMode.AlphaBlend);
                menu.Draw(batch, system, font, missions, ships, mails, storeShips);
                batch.End();
            }
            if (currentState == CurrentState.GameOver)
            {
                batch.Begin(SpriteBlendMode.AlphaBlend);
                font.Draw(batch, font.xLarge, "Game Over", new Vector2(128, 128));
                font.Draw(batch, font.large, "Press Start To Continue", new Vector2(128, 320));
                font.Draw(batch, font.large, "Press Back To Goto Title", new Vector2(128, 384));
                batch.End();
            }
            if (currentState == CurrentState.Credits)
            {
                batch.Begin(SpriteBlendMode.AlphaBlend);
                credits.Draw(batch, font);
                batch.End();
            }

            // Final pass: the render target is unbound before its texture is read, then drawn over
            // screenSize with no tint.
            batch.Begin(SpriteBlendMode.AlphaBlend);
            graphics.GraphicsDevice.SetRenderTarget(0, null);
            graphics.GraphicsDevice.Clear(Color.Black);
            batch.Draw(target.GetTexture(), screenSize, Color.White);
            batch.End();
            base.Draw(gametime);
        }

        /// <summary>
        /// Opens the end credits and records which screen to return to. A new Credits object is
        /// created on every call.
        /// </summary>
        public void LoadCredits(int oldMenu)
        {
            currentState = CurrentState.Credits;
            credits = new Credits("EndCredits");
            credits.lastMenu = oldMenu;
        }

        /// <summary>
        /// Loads each enemy's hull, thruster and weapon textures through missionContent, so they
        /// are released at the next LaunchMission.
        /// </summary>
        public void LoadEnemies()
        {
            foreach (EnemyShip e in map.enemyShips)
            {
                e.tex = missionContent.Load<Texture2D>(e.texPath);
                e.thrusterTex = missionContent.Load<Texture2D>(e.thrusterTexPath);
                foreach (Weapon w in e.weapons)
                {
                    w.bulletTex = missionContent.Load<Texture2D>(w.bulletTexPath);
                    w.explosionTex = missionContent.Load<Texture2D>(w.explosionTexPath);
                }
            }
        }

        /// <summary>
        /// Works like LoadEnemies, for powerup sprites.
        /// </summary>
        public void LoadPowerups()
        {
            foreach (Powerup p in map.powerups)
            {
                p.tex = missionContent.Load<Texture2D>(p.texPath);
            }
        }

        /// <summary>
        /// Each debris piece gets a texture picked at random from debrisSource.
        /// </summary>
        public void LoadDebris()
        {
            foreach (Debris d in map.debris)
            {
                int num = map.rand.Next(map.debrisSource.Length);
                d.tex = missionContent.Load<Texture2D>(map.debrisSource[num]);
            }
        }

        /// <summary>
        /// Builds the map from an image in which each pixel is one 32-unit tile. The map size is
        /// the image size times 32, and pixels of exact colours place objects. Example: a 50x40
        /// image gives a 1600x1280 map, and the pixel at (3, 5) sits at index 3 + 5*50 = 253 in the
        /// flat array and at world position (96, 160).
        /// </summary>
        public void LoadMap(string filename)
        {
            map = new Map(filename);
            // The layout image comes from map.filePath and is loaded through the long-lived
            // Content manager, unlike the graphics loaded at the end through missionContent.
            map.file = Content.Load<Texture2D>(map.filePath);
            map.size.X = map.file.Width * 32;
            map.size.Y = map.file.Height * 32;
            Color[] allPixels = new Color[map.file.Width * map.file.Height];

            map.file.GetData<Color>(allPixels);

            // Scans column by column. If several pixels have the start colour, the last one
            // scanned sets startPos.
            Color[,] allPixels2D = new Color[map.file.Width, map.file.Height];
            for (int x = 0; x < map.file.Width; x++)
            {
                for (int y = 0; y < map.file.Height; y++)
                {
                    allPixels2D[x, y] = allPixels[x + (y * map.file.Width)];
                    // Colour key: blue is the start point, white is debris, green is a random
                    // powerup, red is a random enemy, yellow is a random enemy plus a waypoint
                    // built from that ship, and cyan is a fixed waypoint. Any other colour is
                    // empty space.
                    if (allPixels2D[x, y] == new Color(0, 0, 255))
                    {
                        map.startPos = new Vector2(32 * x, 32 * y);
                    }
                    if (allPixels2D[x, y] == new Color(255, 255, 255))
                    {
                        map.debris.Add(new Debris(map, new Vector2(32 * x, 32 * y)));
                    }
                    if (allPixels2D[x, y] == new Color(0, 255, 0))
                    {
                        int num = map.rand.Next(map.powerupSource.Length);
                        map.powerups.Add(new Powerup(map.powerupSource[num], new Vector2(32 * x, 32 * y)));
                    }
                    if (allPixels2D[x, y] == new Color(255, 0, 0))
                    {
                        int num = map.rand.Next(map.enemySource.Length);
                        map.enemyShips.Add(new EnemyShip(map.enemySource[num], new Vector2(32 * x, 32 * y)));
                    }
                    if (allPixels2D[x, y] == new Color(255, 255, 0))
                    {
                        int num = map.rand.Next(map.enemySource.Length);
                        map.enemyShips.Add(new EnemyShip(map.enemySource[num], new Vector2(32 * x, 32 * y)));
                        map.objectives.Add(new WayPoint(map.enemyShips[map.enemyShips.Count-1]));
                    }
                    if (allPixels2D[x, y] == new Color(0, 255, 255))
                    {
                        map.objectives.Add(new WayPoint(new Vector2(x * 32, y * 32)));
                    }
                }
            }
            //load graphics
            map.background = missionContent.Load<Texture2D>(map.backgroundPath);
            // Enemies, powerups and debris get their textures only after the scan has created all
            // of them.
            map.particleTex = missionContent.Load<Texture2D>(map.particlePath);
            LoadEnemies();
            LoadPowerups();
            LoadDebris();
            map.statBar = missionContent.Load<Texture2D>("Backgrounds/StatBar");
            map.radar = missionContent.Load<Texture2D>("Backgrounds/RadarScreen");
            map.blip = missionContent.Load<Texture2D>("Backgrounds/Blip");
            map.waypointTex = missionContent.Load<Texture2D>("Backgrounds/GreenArrow");
            map.shieldTex = missionContent.Load<Texture2D>("Objects/Shield");
            map.boundary = missionContent.Load<Texture2D>("Backgrounds/Boundary");
        }

        /// <summary>
        /// Starts a mission. The old mission content is unloaded and disposed and a fresh manager
        /// is created. The map is built before the player because the ship is placed at
        /// map.startPos. The player is a new Ship built from system.selectedShip, and the music
        /// comes from the map.
        /// </summary>
        public void LaunchMission(int selectedIndex)
        {
            missionContent.Unload();
            missionContent.Dispose();
            missionContent = new ContentManager(Content.ServiceProvider, Content.RootDirectory);
            currentState = CurrentState.Mission;
            missions[selectedIndex].isActive = true;
            LoadMap(missions[selectedIndex].levelMap);
            player = new Ship(system.selectedShip);            
            player.pos = map.startPos;
            player.tex = missionContent.Load<Texture2D>(player.texPath);
            player.thrusterTex = missionContent.Load<Texture2D>(player.thrusterTexPath);
            foreach (Weapon w in player.weapons)
            {
                w.bulletTex = missionContent.Load<Texture2D>(w.bulletTexPath);
                w.explosionTex = missionContent.Load<Texture2D>(w.explosionTexPath);
            }
            sound.PlayMusic(map.music);
        }
    }
}
