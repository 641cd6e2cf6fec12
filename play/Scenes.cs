// The scenes the game loads, built in code as the Unity editor would have saved them: objects,
// tags, prefabs, public field values, and buttons wired to their handlers by name. No game
// logic lives here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Common;
using Assets.Scripts.Player;
using Assets.Scripts.UI;
using Assets.Scripts.World;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Play
{
    public static class Scenes
    {
        /// <summary>
        /// One length is shared by the world, each tile's BlockController, the road boxes, the lane
        /// triggers and the ramp steps, so changing it here keeps them all in step.
        /// </summary>
        public const float TileLength = 8;

        /// <summary>Registers a builder for every scene the game loads by name.</summary>
        public static void RegisterAll()
        {
            EngineHost.RegisterScene(Screens.Start, BuildStart);
            EngineHost.RegisterScene(Screens.Settings, BuildSettings);
            EngineHost.RegisterScene(Screens.SelectLevel, BuildSelectLevel);
            // The Game scene is keyed by a literal; Program.Screen tests the same name to print
            // the run's state.
            EngineHost.RegisterScene("Game", BuildGame);
            EngineHost.RegisterScene(Screens.NextLevel, BuildNextLevel);
            EngineHost.RegisterScene(Screens.GameOver, BuildGameOver);
            EngineHost.RegisterScene(Screens.EndGame, BuildEndGame);
        }

        // ---- building blocks ----

        public static GameObject Obj(string name, Transform parent = null, params Type[] components)
        {
            // SetParent with false keeps local values, so a new child sits at its parent's origin
            // until it is moved.
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static T Prefab<T>(T go) where T : Object => EngineHost.MakePrefab(go);

        /// <summary>A text whose typed value is a key of the language file.</summary>
        public static Text Label(Transform parent, string name, string key)
        {
            var text = Obj(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            Localize(text, key);
            return text;
        }

        /// <summary>A button with its image and label, calling handler on target when clicked.</summary>
        public static Button Button(Transform parent, string name, string labelKey, Object target, string handler)
        {
            var go = Obj(name, parent, typeof(RectTransform), typeof(Image), typeof(Button));
            // With a null key no Label child is made; with a null handler no listener is added,
            // which leaves the wiring to Wire or to nothing.
            if (labelKey != null) Label(go.transform, "Label", labelKey);
            // The handler is a method name on target, as supplied by nameof or by a literal.
            if (handler != null) go.GetComponent<Button>().onClick.AddPersistentListener(target, handler);
            return go.GetComponent<Button>();
        }

        /// <summary>
        /// Gives each unset public UI or GameObject field of the component a fresh child named
        /// after the field: a button with a label of that name, an empty text, an image, a toggle,
        /// a dropdown, a slider or a plain object.
        /// </summary>
        public static void Fill(Component c)
        {
            // Only public instance fields are considered, and a field already holding a value is
            // kept, so whatever a builder assigns before calling Fill survives; an assignment made
            // after Fill would replace a child that Fill already made and leave that child in the
            // scene.
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) != null) continue;
                var t = c.transform;
                object value = null;
                // Types are matched exactly, so fields of any other type stay null; a Button field
                // gets a Label child keyed by the field's own name.
                if (f.FieldType == typeof(GameObject)) value = Obj(f.Name, t, typeof(RectTransform));
                else if (f.FieldType == typeof(Button)) value = Button(t, f.Name, f.Name, null, null);
                else if (f.FieldType == typeof(Text)) value = Obj(f.Name, t, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
                else if (f.FieldType == typeof(Image)) value = Obj(f.Name, t, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
                else if (f.FieldType == typeof(Toggle)) value = Obj(f.Name, t, typeof(RectTransform), typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
                else if (f.FieldType == typeof(Dropdown)) value = Obj(f.Name, t, typeof(RectTransform), typeof(Image), typeof(Dropdown)).GetComponent<Dropdown>();
                else if (f.FieldType == typeof(Slider)) value = Obj(f.Name, t, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
                if (value != null) f.SetValue(c, value);
            }
        }

        /// <summary>Wires field-held buttons to handlers of the same target, as pairs of names.</summary>
        public static void Wire(Component target, params string[] fieldAndHandler)
        {
            // Names come in pairs, field then handler, so the array needs an even length, and each
            // field name must be a public field of the target.
            for (var i = 0; i < fieldAndHandler.Length; i += 2)
            {
                // This reads the field's current value, so Fill or an assignment must have set the
                // control first; a null or non-control value matches no case and nothing is wired.
                var control = target.GetType().GetField(fieldAndHandler[i]).GetValue(target);
                var handler = fieldAndHandler[i + 1];
                switch (control)
                {
                    case Button b: b.onClick.AddPersistentListener(target, handler); break;
                    case Toggle t: t.onValueChanged.AddPersistentListener(target, handler); break;
                    case Dropdown d: d.onValueChanged.AddPersistentListener(target, handler); break;
                    case Slider s: s.onValueChanged.AddPersistentListener(target, handler); break;
                }
            }
        }

        /// <summary>
        /// Each canvas made here carries a SimpleDirectionGestureController next to its scene
        /// controller; the NextLevel screen is built without this helper and so has none.
        /// </summary>
        private static T Canvas<T>(string name = "Canvas") where T : Component =>
            Obj(name, null, typeof(RectTransform), typeof(T), typeof(SimpleDirectionGestureController)).GetComponent<T>();

        /// <summary>The scene's Loader with the three manager prefabs; it comes first, so it wakes first.</summary>
        public static Loader Loader()
        {
            // Every scene builder calls this first, so each scene begins with its own Loader
            // holding the three manager prefabs.
            var loader = Obj("Loader", null, typeof(Loader)).GetComponent<Loader>();

            // GameManager, GameSettings and GameScore share one prefab object, which has a GAv4
            // child that the GameManager field points at.
            var gm = Prefab(Obj("GameManager", null, typeof(GameManager), typeof(GameSettings), typeof(GameScore)));
            var ga = Obj("GAv4", gm.transform, typeof(GoogleAnalyticsV4));
            gm.GetComponent<GameManager>().GAv4 = ga;
            loader.gameManager = gm;

            var sm = Prefab(Obj("SoundManager", null, typeof(SoundManagerController)));
            // There is one clip per public static field of Sounds, named after that field and
            // ordered by its value, so with values 0, 1, 2 and so on without gaps, a constant's
            // value is its clip's index; every such field must hold an int for the cast.
            sm.GetComponent<SoundManagerController>().Sounds = typeof(Sounds).GetFields(BindingFlags.Public | BindingFlags.Static)
                .OrderBy(f => (int)f.GetValue(null)).Select(f => new AudioClip(f.Name)).ToList();
            loader.soundManager = sm;

            loader.languageManager = Prefab(Obj("LanguageManager", null, typeof(LanguageManager)));
            return loader;
        }

        // ---- menu scenes ----

        private static void BuildStart()
        {
            Loader();
            var screen = Canvas<StartSceneController>();
            Label(screen.transform, "Title", "Title");
            // nameof yields only the method name, which is looked up on the StartSceneController
            // that the listener targets.
            Button(screen.transform, "Play", "Play", screen, nameof(SceneController.PlayButtonClick));
            Button(screen.transform, "Settings", "Settings", screen, nameof(SceneController.MenuButtonClick));
            Button(screen.transform, "Leaderboard", "Leaderboard", screen, nameof(SceneController.LeaderBoardButtonClick));
            Button(screen.transform, "Rate", "Rate", screen, nameof(SceneController.RateAppButtonClick));
            Button(screen.transform, "Exit", "Exit", screen, nameof(SceneController.ExitButtonClick));
        }

        private static void BuildSettings()
        {
            Loader();
            var screen = Canvas<SettingsSceneController>();
            var t = screen.transform;
            Label(t, "LevelLabel", "Level");
            Label(t, "CharacterLabel", "Character");
            foreach (var type in new[] { "PlayerType1", "PlayerType2", "PlayerType3" })
            {
                // Character buttons start with no label and no listener; Wire below gives them
                // their handlers.
                var button = Button(t, type, null, null, null);
                var script = button.gameObject.AddComponent<PlayerTypeButtonScript>();
                // This is set before Fill, so Fill keeps this button instead of making another.
                script.Button = button;
                Fill(script);
                // Stored in the screen's field by reflection before Fill(screen), so Fill leaves
                // the three fields alone and Wire finds these buttons.
                typeof(SettingsSceneController).GetField(type).SetValue(screen, button);
            }
            Label(t, "SoundLabel", "Sound");
            Label(t, "MusicLabel", "Music");
            Label(t, "VolumeLabel", "Volume");
            Label(t, "ControlsLabel", "Controls");
            Label(t, "DifficultyLabel", "Difficulty");
            Fill(screen);
            // Handlers here are literal strings rather than nameof, so renaming a handler does not
            // update them; the controls other than the three character buttons come from
            // Fill(screen) just above.
            Wire(screen, "PlayerType1", "PlayerType1ButtunClick", "PlayerType2", "PlayerType2ButtunClick",
                "PlayerType3", "PlayerType3ButtunClick", "SoundButtonOn", "SoundOnButtonClick",
                "SoundButtonOff", "SoundOffButtonClick", "MusicButtonOn", "MusicOnButtonClick",
                "MusicButtonOff", "MusicOffButtonClick", "ControlsDropdown", "ControlsDropdownChanged",
                "DifficultyDropdown", "DifficultyDropdownChanged", "VolumeSlider", "VolumeChanged");
            Label(t, "LanguageLabel", "Language");
            foreach (var language in new[] { Languages.Eng, Languages.Rus, Languages.Ger, Languages.Fra, Languages.Esp })
            {
                // The handler name keeps the language's first letter, lowercases the rest and
                // appends LangSelect, so a value "ABC" would call AbcLangSelect.
                var button = Button(t, language, null, screen, language.Substring(0, 1) + language.Substring(1).ToLower() + "LangSelect");
                // The code is set as plain text without Localize, so this label gets no
                // LabelController and keeps the default font size.
                Obj("Label", button.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>().text = language;
                var mark = button.gameObject.AddComponent<UI.LanguageButtonController>();
                mark.Language = language;
                mark.SelectedImage = Obj("SelectedImage", button.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            }
            Button(t, "SelectLevel", "SelectLevel", screen, nameof(SettingsSceneController.SelectLevelButtonClick));
            Button(t, "Play", "Play", screen, nameof(SettingsSceneController.PlayButtonClick));
            Button(t, "Exit", "Exit", screen, nameof(SettingsSceneController.ExitButtonClick));
        }

        private static void BuildSelectLevel()
        {
            Loader();
            // Only prefabs are assembled here: a filled level button wired to its own controller,
            // held by a panel prefab that the screen holds; the screen itself gets no level
            // buttons from this builder.
            var levelButton = Prefab(Obj("LevelButton", null, typeof(RectTransform), typeof(Image), typeof(Button), typeof(LevelButtonController)));
            var controller = levelButton.GetComponent<LevelButtonController>();
            Fill(controller);
            levelButton.GetComponent<Button>().onClick.AddPersistentListener(controller, nameof(LevelButtonController.ButtonClick));
            var panel = Prefab(Obj("LevelPanel", null, typeof(RectTransform), typeof(GroupButtonsController)));
            panel.GetComponent<GroupButtonsController>().LevelButtonPrefab = levelButton;

            var screen = Canvas<SelectLevelSceneController>();
            screen.LevelPanelPrefab = panel;
            Label(screen.transform, "Title", "SelectLevel");
            Button(screen.transform, "Down", "Down", screen, nameof(SelectLevelSceneController.DownLevelClickButton));
            Button(screen.transform, "Up", "Up", screen, nameof(SelectLevelSceneController.UpLevelsClickButton));
            Button(screen.transform, "Menu", "Menu", screen, nameof(SceneController.MenuButtonClick));
        }

        private static void BuildNextLevel()
        {
            Loader();
            // Built without Canvas<T>, so this screen has no gesture controller; its fields come
            // from Fill.
            var screen = Obj("Canvas", null, typeof(RectTransform), typeof(NextLevelSceneController)).GetComponent<NextLevelSceneController>();
            Label(screen.transform, "Title", "NextLevel");
            Fill(screen);
        }

        private static void BuildGameOver()
        {
            Loader();
            var screen = Canvas<GameOverSceneController>();
            Label(screen.transform, "Title", "GameOver");
            Fill(screen);
            // TryText exists only once Fill has made it, so it is made a label after Fill.
            Localize(screen.TryText, "TryApp");
            Wire(screen, "AppButton", nameof(GameOverSceneController.AppButtonClick));
            Button(screen.transform, "Restart", "Restart", screen, nameof(SceneController.RestartButtonClick));
            Button(screen.transform, "Menu", "Menu", screen, nameof(SceneController.MenuButtonClick));
            Button(screen.transform, "Exit", "Exit", screen, nameof(SceneController.ExitButtonClick));
        }

        private static void BuildEndGame()
        {
            Loader();
            var screen = Canvas<EndGameSceneController>();
            Label(screen.transform, "Title", "Thanks");
            // The modal is filled and wired first, then stored in ModalPanel before Fill(screen),
            // so Fill keeps it rather than making an empty ModalPanel object.
            var modal = Obj("ModalPanel", screen.transform, typeof(RectTransform), typeof(ModalPanelController)).GetComponent<ModalPanelController>();
            Fill(modal);
            Wire(modal, "CloseButton", nameof(ModalPanelController.CloseButtonClick), "AppButton", nameof(ModalPanelController.AppButtonClick));
            screen.ModalPanel = modal.gameObject;
            Fill(screen);
            Wire(screen, "AppButton1", nameof(EndGameSceneController.App1ButtonClick),
                "AppButton2", nameof(EndGameSceneController.App2ButtonClick),
                "AppButton3", nameof(EndGameSceneController.App3ButtonClick));
            Button(screen.transform, "Close", "Close", screen, nameof(EndGameSceneController.CloseButtonClick));
        }

        /// <summary>Makes the text a label: its typed value is the key.</summary>
        private static void Localize(Text text, string key)
        {
            // Shared by Label, the GameOver try text and the GUI's dead and high-score texts, so
            // all of them get font size 40 and a LabelController.
            text.text = key;
            text.fontSize = 40;
            text.gameObject.AddComponent<LabelController>();
        }

        // ---- the game ----

        private static void BuildGame()
        {
            Loader();
            // Tagged MainCamera and placed 10 up and 10 back from the origin.
            var camera = Obj("Main Camera", null, typeof(SmoothFollowScript));
            camera.tag = ItemTags.MainCamera;
            camera.transform.position = new Vector3(0, 10, -10);
            Obj("MusicManager", null, typeof(AudioSource), typeof(MusicManagerController));

            var ground = Obj("Ground", null, typeof(BoxCollider));
            ground.tag = ItemTags.Ground;
            // A 2-high box centred at y -4 spans -5 to -3 and is 100000 wide both ways.
            ground.transform.position = new Vector3(0, -4, 0);
            ground.GetComponent<BoxCollider>().size = new Vector3(100000, 2, 100000);

            var world = Obj("World", null, typeof(WorldManager)).GetComponent<WorldManager>();
            world.TileLenght = TileLength;
            world.TilesOnScreen = 60;
            world.PlayerPrefabs = Enumerable.Range(1, 3).Select(i => Runner("Runner" + i)).ToList();
            var coin = CoinPrefab("Coin", "CoinItem");
            // Tile i is built for Direction value i, from 0 through ForwardUp, so
            // TilesPrefabs[(int)d] is the tile for d.
            world.TilesPrefabs = Enumerable.Range(0, (int)Direction.ForwardUp + 1).Select(i => Tile((Direction)i)).ToList();
            world.Materials = new[] { "Stone", "Sand", "Grass", "Ice" }.Select(n => new Material(n)).ToList();
            world.SkyBoxMaterials = new[] { "Day", "Dusk", "Night" }.Select(n => new Material(n)).ToList();
            // The coin made above is reused as the first coin prefab; the second is a SilverCoin
            // with the same CoinItem tag.
            world.CoinsPrefabs = new List<GameObject> { coin, CoinPrefab("SilverCoin", "CoinItem") };
            // The extra-life pickup differs from a coin only in its name and its LiveItem tag.
            world.LivePrefab = CoinPrefab("Live", ItemTags.LiveItem);

            BuildGui();
        }

        private static GameObject Effect(string name)
        {
            // Each call makes a separate prefab, so runners and coins do not share effects.
            var effect = Prefab(Obj(name, null, typeof(CFX_AutoDestructShuriken)));
            return effect;
        }

        private static GameObject Runner(string name)
        {
            var runner = Prefab(Obj(name, null, typeof(PlayerController)));
            // The Player tag is how Program.Screen finds the runner.
            runner.tag = ItemTags.Player;
            var controller = runner.GetComponent<PlayerController>();
            controller.FinishEffect = Effect("FinishEffect");
            controller.FailEffect = Effect("FailEffect");
            // CoverEffect is a child of the runner rather than a prefab, and it starts inactive.
            controller.CoverEffect = Obj("CoverEffect", runner.transform);
            controller.CoverEffect.SetActive(false);
            controller.HitEffects = new List<GameObject>();
            return runner;
        }

        /// <summary>A coin: a trigger tall enough to meet a runner under it, and its pickup effect.</summary>
        private static GameObject CoinPrefab(string name, string tag)
        {
            var coin = Prefab(Obj(name, null, typeof(MeshRenderer), typeof(BoxCollider), typeof(CoinsController)));
            coin.tag = tag;
            // A 1-wide, 4-high trigger centred on the coin spans from 2 below it to 2 above it.
            var box = coin.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(1, 4, 1);
            coin.GetComponent<CoinsController>().EffectPrefab = Effect("CoinEffect");
            return coin;
        }

        /// <summary>
        /// A road tile of one kind, 8 by 8, its road top at the tile's height: a Road box with a
        /// LivePoint child; corners get a RotateBlock trigger whose children are the three lane
        /// triggers, the finish a FinishItem gate, climbing tiles a ramp of steps from the tile
        /// before.
        /// </summary>
        public static GameObject Tile(Direction direction)
        {
            var tile = Prefab(Obj("Tile" + direction, null, typeof(BoxCollider), typeof(MeshRenderer), typeof(BlockController)));
            tile.tag = ItemTags.Road;
            var block = tile.GetComponent<BlockController>();
            block.Direction = direction;
            block.TileLenght = TileLength;
            // Each tile gets its own single enemy prefab, which is an empty object.
            block.EnemyPrefab = new List<GameObject> { Prefab(Obj("Enemy")) };
            var road = tile.GetComponent<BoxCollider>();
            // A 1-high box centred 0.5 down spans -1 to 0, putting the road top at the tile's own
            // height.
            road.center = new Vector3(0, -0.5f, 0);
            road.size = new Vector3(TileLength, 1, TileLength);
            block.LivePoint = Obj("LivePoint", tile.transform);
            // LivePoint sits 0.1 above the road top; Ramp moves it onto the last step.
            block.LivePoint.transform.localPosition = new Vector3(0, 0.1f, 0);

            switch (direction)
            {
                case Direction.ForwardToLeft:
                case Direction.ForwardToRight:
                case Direction.LeftToForward:
                case Direction.RightToForward:
                    // The RotateBlock trigger covers the whole 8 by 8 tile from the road top up to
                    // 4 above it.
                    var rotate = Trigger("RotateBlock", tile.transform, Vector3.zero, new Vector3(TileLength, 4, TileLength));
                    rotate.tag = ItemTags.RotateBlock;
                    var alongZ = direction == Direction.ForwardToLeft || direction == Direction.ForwardToRight;
                    // The lane a turn snaps to: on corners from forward the lanes lie along z (Left
                    // at -z when bending left, +z when bending right), on corners back to forward
                    // along x (Left at -x).
                    var leftSign = direction == Direction.ForwardToRight ? 1 : -1;
                    // Lanes are 2.5 wide with centres 2.5 apart, so the three span 7.5 of the 8;
                    // on ForwardToRight, Left is at z +2.5 and Right at z -2.5, and on
                    // ForwardToLeft the reverse.
                    foreach (var (tag, side) in new[] { (ItemTags.LineLeft, leftSign), (ItemTags.LineMiddle, 0), (ItemTags.LineRight, -leftSign) })
                    {
                        var offset = side * 2.5f;
                        // Offsets are relative to RotateBlock, which sits at the tile's origin.
                        var lane = alongZ
                            ? Trigger(tag, rotate.transform, new Vector3(0, 0, offset), new Vector3(TileLength, 4, 2.5f))
                            : Trigger(tag, rotate.transform, new Vector3(offset, 0, 0), new Vector3(2.5f, 4, TileLength));
                        lane.tag = tag;
                    }
                    break;
                case Direction.Finish:
                    var finish = Obj("FinishItem", tile.transform, typeof(BoxCollider));
                    finish.tag = ItemTags.FinishItem;
                    // The gate is 0.5 thick across the tile's middle and stands from the road top
                    // to 3 above it.
                    finish.GetComponent<BoxCollider>().center = new Vector3(0, 1.5f, 0);
                    finish.GetComponent<BoxCollider>().size = new Vector3(TileLength, 3, 0.5f);
                    break;
                case Direction.ForwardUp:
                case Direction.LeftHorizontalUp:
                case Direction.RightHorizontalUp:
                    Ramp(tile, direction == Direction.ForwardUp ? 0 : direction == Direction.LeftHorizontalUp ? -90 : 90);
                    break;
            }
            return tile;
        }

        private static GameObject Trigger(string name, Transform parent, Vector3 localPosition, Vector3 size)
        {
            var go = Obj(name, parent, typeof(BoxCollider));
            go.transform.localPosition = localPosition;
            // The centre is raised 2, so a 4-high trigger spans from the road top to 4 above it.
            go.GetComponent<BoxCollider>().center = new Vector3(0, 2, 0);
            go.GetComponent<BoxCollider>().isTrigger = true;
            go.GetComponent<BoxCollider>().size = size;
            return go;
        }

        /// <summary>
        /// A climbing tile rises 0.2 tile lengths over the 1.8 lengths from the end of the tile
        /// before: eight steps of 0.2, the last one the tile's own Road box.
        /// </summary>
        private static void Ramp(GameObject tile, float yaw)
        {
            const int steps = 8;
            // Each of the 8 steps is 8 × 1.8 / 8 = 1.8 long, and the first begins at 4 - 14.4 =
            // -10.4, which is 1.8 tile lengths behind this tile's far end at z 4.
            var length = TileLength * 1.8f / steps;
            var start = TileLength / 2 - TileLength * 1.8f;
            for (var i = 0; i < steps; i++)
            {
                // Step i tops out at 0.2(i + 1) - 1.6, giving -1.4 for the first step and 0 for
                // the last, so the ramp climbs 1.6 in all and ends level with this tile's road
                // top.
                var rise = TileLength * 0.2f / steps * (i + 1) - TileLength * 0.2f;
                var center = new Vector3(0, rise - 0.5f, start + length * (i + 0.5f));
                // The last step, centred at z 3.1 and spanning 2.2 to 4, becomes the tile's own
                // Road box, and LivePoint moves over it.
                if (i == steps - 1)
                {
                    tile.GetComponent<BoxCollider>().center = center;
                    tile.GetComponent<BoxCollider>().size = new Vector3(TileLength, 1, length);
                    tile.GetComponent<BlockController>().LivePoint.transform.localPosition = new Vector3(0, 0.1f, center.z);
                    break;
                }
                var step = Obj("Step" + i, tile.transform, typeof(BoxCollider));
                step.transform.localPosition = center;
                step.GetComponent<BoxCollider>().size = new Vector3(TileLength, 1, length);
            }
            // The tile is turned after the steps are placed; they are children, so their local
            // offsets turn with it.
            tile.transform.rotation = Quaternion.Euler(0, yaw, 0);
        }

        private static void BuildGui()
        {
            var gui = Obj("GUI", null, typeof(RectTransform), typeof(GameGUIController), typeof(SimpleDirectionGestureController))
                .GetComponent<GameGUIController>();
            gui.tag = ItemTags.GUI;
            var t = gui.transform;
            Label(t, "PointsLabel", "Points");
            Label(t, "LevelLabel", "Level");
            Button(t, "Pause", "Pause", gui, nameof(GameGUIController.PauseButtonClick));

            // The pause panel has its own gesture controller; its PlayButton and MenuButton are
            // made without handlers and are wired by Wire below through the gui fields.
            var pause = Obj("PausePanel", t, typeof(RectTransform), typeof(PauseSceneController), typeof(SimpleDirectionGestureController));
            gui.PausePanel = pause;
            gui.PauseTextLabel = Label(pause.transform, "PauseTextLabel", "Paused");
            gui.PlayButton = Button(pause.transform, "PlayButton", "Resume", null, null);
            gui.MenuButton = Button(pause.transform, "MenuButton", "Menu", null, null);

            var start = Obj("StartPanel", t, typeof(RectTransform));
            gui.StartPanel = start;
            Label(start.transform, "Help", "Help");
            // The help toggle is built by hand with a ShowHelp label rather than being left to
            // Fill.
            var help = Obj("HelpToggle", start.transform, typeof(RectTransform), typeof(Image), typeof(Toggle));
            Label(help.transform, "Label", "ShowHelp");
            gui.HelpToggle = help.GetComponent<Toggle>();
            Button(start.transform, "Start", "Start", gui, nameof(GameGUIController.StartButtonClick));

            var reward = Obj("RewardVideoPanel", t, typeof(RectTransform), typeof(RewardVideoPanelController));
            gui.RewardVideoPanel = reward;
            Label(reward.transform, "Offer", "WatchForLife");
            // These two buttons call the reward panel's controller, not the GUI.
            Button(reward.transform, "Watch", "Watch", reward.GetComponent<RewardVideoPanelController>(), nameof(RewardVideoPanelController.WatchButtonClick));
            Button(reward.transform, "Close", "Close", reward.GetComponent<RewardVideoPanelController>(), nameof(RewardVideoPanelController.CloseButtonClick));
            // The panel is inactive from the start, so Program's Shown skips it and its buttons
            // until something activates it.
            reward.SetActive(false);

            // Every field assigned above survives Fill; the fields that Wire names but this method
            // never assigns, SkipButton and the sound, turn and jump buttons, come from Fill.
            Fill(gui);
            // DeadText and HighScoreText exist only after Fill, so Localize runs here.
            Localize(gui.DeadText, "Dead");
            Localize(gui.HighScoreText, "HighScore");
            Wire(gui, "PlayButton", nameof(GameGUIController.ResumeButtonClick), "MenuButton", nameof(GameGUIController.MenuButtonClick),
                "SkipButton", nameof(GameGUIController.SkipButtonClick), "SoundButtonOn", nameof(GameGUIController.SoundOnButtonClick),
                "SoundButtonOff", nameof(GameGUIController.SoundOffBtuunClick), "LeftButton", nameof(GameGUIController.TurnLeftButtonClick),
                "RightButton", nameof(GameGUIController.TurnRighButtonClick), "JumpButton", nameof(GameGUIController.JumpButtonClick));
        }
    }
}
