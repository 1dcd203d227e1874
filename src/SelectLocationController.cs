/*
 * Builds the level-selection map scene: a slidable map background, one level button for each line
 * of the "Map" text asset that contains '&', an arrow bouncing above the first level with no
 * recorded points, and top and bottom bars holding bank, options, inventory and achievements
 * buttons. The constructor hands Update and FixedUpdate to UpdateController, sets up the shared
 * controllers and then calls Create. Create reads per-level parameters from the "Levels" asset,
 * and starting a level copies them into Settings before GameController is loaded. FixedUpdate
 * animates the arrow from arrowStartPosition and arrowStartSize, which Create records, and Destroy
 * runs before switching to achievements or the main menu.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class SelectLocationController
{
    /// <summary>
    /// Set by the constructor, so it refers to the most recently built map controller.
    /// </summary>
    public static SelectLocationController instance;

    GUIObject arrow;
    GUIObject background;

    /// <summary>
    /// Stays at (-1000, -1000), far off the map, unless Create finds a level with zero record
    /// points; then it is 4.5 m above that level's button.
    /// </summary>
    Vector2 arrowStartPosition;
    /// <summary>
    /// Baseline size taken once the texture is set; FixedUpdate squashes the arrow's height
    /// relative to it and restores it from it.
    /// </summary>
    Vector2 arrowStartSize;

    public SelectLocationController()
    {
        instance = this;

        UpdateController.toUpdate = Update;
        UpdateController.toFixedUpdate = FixedUpdate;

        Settings.scene = Settings.Scene.Menu;
        AnimationBox.LoadAnimations();
        AnimationController.Create();
        new GamePullController();
        new GUIController();

        // Runs after the controllers above are created, so the GUI objects built in Create have
        // them available.
        Create();
    }

    private void Create()
    {
        // Offsets every map layer: the background sits at -5.5, level button i at -5.49 + i/200
        // (level 2 at -5.48), and the arrow at -4.0.
        float bgzLayer = 3.5f;

        background = new GUIButton(true);
        background.layer = -2f - bgzLayer;
        background.texture = ResourcesController.Load("Textures/Interface/Map/Map") as Texture;
        background.positionInMeters = new Vector2(0f, 0f);
        background.sizeInMeters = new Vector2(-1f, -1f);
        background.isStatic = true;
        // The slide range is half the background height in each direction, centred on the origin.
        new SlideController(new Vector2(0f, 0f), new Vector2(background.sizeInMeters.y / 2f, background.sizeInMeters.y / 2f), SlideController.Mode.Slide, 3);
        CameraController.ResizeCamera(background.sizeInMeters.x);

        // Deferred through a zero-delay timer, then sets the camera's vertical position. With a 30
        // m map and a 10 m view: min(10, max(-100, -10)) = -10, which is the lower end of the map.
        UpdateController.Timer(0f, () =>
        {
            CameraController.cameraPosition = new Vector2(0f, Mathf.Min((background.sizeInMeters.y - CameraController.heightInMeters) / 2f, Mathf.Max(-100f, -(background.sizeInMeters.y - CameraController.heightInMeters) / 2f)));
        });

        arrow = new GUIImage(true);
        arrow.layer = -0.5f - bgzLayer;
        arrow.texture = ResourcesController.Load("Textures/Interface/Map/Arrow") as Texture;
        arrow.sizeInMeters = new Vector2(-1f, -1f);
        arrowStartSize = arrow.sizeInMeters;
        // Each line of this asset is one level slot, and its line index is the level number. Lines
        // with '&' carry the button's x and y in the first two '&' fields.
        string[] buttons = (ResourcesController.Load("Map") as TextAsset).text.Split('\n');
        int first = -1;
        arrowStartPosition = new Vector2(-1000f, -1000f);

        // One line per level with '|'-separated fields: 0 words added on start, 1 empty chance, 2
        // three '&'-separated star thresholds, 3 targets, 4 blockers, 5 hint cooldowns, 6 shield
        // count. Line li serves the same level as line li of "Map".
        string paramsText = (ResourcesController.Load("Levels") as TextAsset).text;
        string[] pText = paramsText.Split('\n');
        List<List<string>> levelParams = new List<List<string>>();
        for (int i = 0; i < pText.Length; i++)
        {
            levelParams.Add(new List<string>(pText[i].Split('|')));
        }
        // Fills Settings for level li. Example: blockers "2_3&5_1&" give (2,3) and (5,1); the
        // empty last piece has one '_' part and is skipped. Hints "10&&20" give 10 and 20, because
        // empty pieces are skipped.
        Action<int> onStartLevel = (li) =>
        {
            Settings.level = li;
            Settings.levelTargets = new GameController.LevelTargets(levelParams[li][3]);
            Settings.wordsToAddOnStart = float.Parse(levelParams[li][0], CultureInfo.InvariantCulture);
            Settings.emptyChance = float.Parse(levelParams[li][1], CultureInfo.InvariantCulture);
            string[] starPoints = levelParams[li][2].Split('&');
            Settings.pointsToStars = new Vector3(float.Parse(starPoints[0], CultureInfo.InvariantCulture), float.Parse(starPoints[1], CultureInfo.InvariantCulture), float.Parse(starPoints[2], CultureInfo.InvariantCulture));
            Settings.blockers = new List<Vector2>();
            string[] blocks = levelParams[li][4].Split('&');
            for (int bi = 0; bi < blocks.Length; bi++)
            {
                if(blocks[bi].Split('_').Length != 2)
                {
                    continue;
                }
                Settings.blockers.Add(new Vector2(int.Parse(blocks[bi].Split('_')[0]), int.Parse(blocks[bi].Split('_')[1])));
            }
            Settings.hintCooldowns = new List<float>();
            string[] hints = levelParams[li][5].Split('&');
            for (int hi = 0; hi < hints.Length; hi++)
            {
                if(hints[hi] == string.Empty)
                {
                    continue;
                }
                Settings.hintCooldowns.Add(float.Parse(hints[hi], CultureInfo.InvariantCulture));
            }
            Settings.shiledsCount = int.Parse(levelParams[li][6]);
        };
        // Lines without '&' create no button but still use up a level number, so level numbers
        // stay aligned with line indexes.
        for (int i = 0; i < buttons.Length; i++)
        {
            if (!buttons[i].Contains("&"))
            {
                continue;
            }

            // A copy of i, so each click closure keeps its own level instead of sharing the loop
            // variable.
            int level = i;
            GUIButton levelButton = new GUIButton("Textures/LevelIcon", -1.99f - bgzLayer + i / 200f, new Vector2(float.Parse(buttons[i].Split('&')[0], CultureInfo.InvariantCulture), float.Parse(buttons[i].Split('&')[1], CultureInfo.InvariantCulture)), new Vector2(-1f, -1f), true,
                () =>
                {
                    new SelectLevelMenu(level, Settings.GetRecordStars(level), Settings.GetRecordPoints(level),
                        () =>
                        {
                            // Settings are filled before the scene load starts, so the game scene
                            // reads this level's parameters.
                            onStartLevel(level);
                            // Replaying destroys the current GameController and reloads the scene
                            // with whatever Settings then hold. nextLevel first refills them for
                            // level + 1 and then uses this replay path.
                            Settings.replayLevel = () =>
                            {
                                ScenePassageController.instance.LoadScene<GameController>((a) => { GameController.instance.Destroy(); a(); });
                            };
                            ScenePassageController.instance.LoadScene<GameController>((a) => { GamePullController.Destroy(); a(); });
                            Settings.nextLevel = () =>
                            {
                                onStartLevel(Settings.level + 1);
                                Settings.replayLevel();
                            };

							AudioController.instance.CreateAudio("Click");
                        },
                        () =>
                        {
                            // Closing the level menu recreates the map's slide controller with the
                            // same bounds.
                            new SlideController(new Vector2(0f, 0f), new Vector2(background.sizeInMeters.y / 2f, background.sizeInMeters.y / 2f), SlideController.Mode.Slide, 3);
                        });
                }
                );

            // The first level seen with zero record points becomes first and gets the arrow.
            if (first == -1 && Settings.GetRecordPoints(level) == 0)
            {
                first = level;
                arrowStartPosition = levelButton.positionInMeters + new Vector2(0f, 4.5f);
            }

            // Example: with record points 120, 0, 0, level 0 is open because it has points, level
            // 1 is open as first, and level 2 is disabled. Open levels show i + 1 above the icon.
            if (level <= first || Settings.GetRecordPoints(level) != 0)
            {
                GUIText levelText = new GUIText(i + 1 + string.Empty, levelButton.layer + 0.1f, levelButton.positionInMeters + new Vector2(0f, 0.7f), new Vector2(0.3f, 0.3f), GUIText.FontName.Font6, false, TextAnchor.MiddleCenter);
                levelText.color = new Color(255f, 255f, 255f, 255f);
            }
            else
            {
                levelButton.isClickable = false;
                levelButton.texture = ResourcesController.Load("Textures/LevelIconDisabled") as Texture;
            }
        }

        CreateInterface();
    }

    private void CreateInterface()
    {
        // The interface is layered in front of the map: bars at -2.5, buttons and money text at
        // -1.5.
        float bzLayer = 1.5f;
        new GUIImage("Textures/Interface/Map/TopBar", 540f, 231f / 2f, null, null, 922f, 231f, -1f - bzLayer, true);

        GUIText moneyText = new GUIText(Settings.money.ToString(), 450f, 135.5f, null, null, new Vector2(8f, 8f), GUIText.FontName.Font5, 0f - bzLayer, TextAnchor.MiddleCenter, true);
        moneyText.color = new Color(255f, 255f, 255f);
        GUIButton bank = new GUIButton("Textures/Interface/Map/Bank", 540f + 120f, 135.5f, null, null, 142f, 142f, 0f - bzLayer);
        // Both InventoryMenu callbacks refresh the money text, and the second also restores the
        // map slide controller.
        bank.OnClick = () =>
        {
            new InventoryMenu(() =>
                {
                    moneyText.text = Settings.money + string.Empty;
                },
                () =>
                {
                    moneyText.text = Settings.money + string.Empty;
                    new SlideController(new Vector2(0f, 0f), new Vector2(background.sizeInMeters.y / 2f, background.sizeInMeters.y / 2f), SlideController.Mode.Slide, 3);
                });

            AudioController.instance.CreateAudio("Click");
        };
        // Button down and button up swap between the pushed and normal textures. The same pattern
        // is used for every interface button.
        bank.OnButtonDown = () =>
        {
            bank.texture = ResourcesController.LoadIgnore("Textures/Interface/Map/BankPushed") as Texture;
        };
        bank.OnButtonUp = () =>
        {
            bank.texture = ResourcesController.LoadIgnore("Textures/Interface/Map/Bank") as Texture;
        };

        GUIButton options = new GUIButton("Textures/Interface/Options", null, 135.5f, 210f, null, 140f, 140f, 0f - bzLayer);
        options.OnClick = () =>
        {
            new OptionsMenu("ToMenu", "Back", () =>
            {
                MenusController.RemoveMenus();
                ScenePassageController.instance.LoadScene<MainMenuController>((a) => { GamePullController.Destroy(); a(); });
            },
            () =>
            {
                // Leaving the options menu restores both the slide range and the camera width.
                new SlideController(new Vector2(0f, 0f), new Vector2(background.sizeInMeters.y / 2f, background.sizeInMeters.y / 2f), SlideController.Mode.Slide, 3);
                CameraController.ResizeCamera(background.sizeInMeters.x);
            });

            AudioController.instance.CreateAudio("Click");
        };
        options.OnButtonDown = () =>
        {
            options.texture = ResourcesController.LoadIgnore("Textures/Interface/OptionsPushed") as Texture;
        };
        options.OnButtonUp = () =>
        {
            options.texture = ResourcesController.LoadIgnore("Textures/Interface/Options") as Texture;
        };

        new GUIImage("Textures/Interface/Map/BotBar", 540f, null, null, 100f, 1080f, 201f, -1f - bzLayer);
   
        GUIButton inventory = new GUIButton("Textures/Interface/Map/Inventory", 175f, null, null, 150f, 256f, 245f, 0f - bzLayer);
        inventory.OnClick = () =>
        {
            // Only one callback is passed here, so no slide controller is recreated afterwards.
            new InventoryMenu(() =>
                {
                    moneyText.text = Settings.money + string.Empty;
                });
			AudioController.instance.CreateAudio("Click");
        };
        inventory.OnButtonDown = () =>
        {
            inventory.texture = ResourcesController.LoadIgnore("Textures/Interface/Map/InventoryPushed") as Texture;
        };
        inventory.OnButtonUp = () =>
        {
            inventory.texture = ResourcesController.LoadIgnore("Textures/Interface/Map/Inventory") as Texture;
        };

        GUIButton achievments = new GUIButton("Textures/Interface/Map/Achievments", 475f, null, null, 150f, 256f, 245f, 0f - bzLayer);
        achievments.OnClick = () =>
        {
            AdsController.instance.ShowUnityAd(() => { });

            // Destroy runs inside the transition before the achievements scene continues.
            ScenePassageController.instance.LoadScene<AchievmentController>((a) => { Destroy(); a(); });
			AudioController.instance.CreateAudio("Click");
        };
        achievments.OnButtonDown = () =>
        {
            achievments.texture = ResourcesController.LoadIgnore("Textures/Interface/Map/AchievmentsPushed") as Texture;
        };
        achievments.OnButtonUp = () =>
        {
            achievments.texture = ResourcesController.LoadIgnore("Textures/Interface/Map/Achievments") as Texture;
        };
    }

    /// <summary>
    /// Phase zero cycles over [0, 2π + 1.6), about 1.97 s per cycle at speed 4. The arrow follows
    /// sin(zero) except in a window around the sine's bottom (3π/2 ≈ 4.71), which runs from 4.21 to
    /// 6.81.
    /// </summary>
    void FixedUpdate(float deltaTime)
    {
        float speed = 4f;
        float pause = 0.4f * speed;
        float zero = (UpdateController.timeSinceLevelLoad * speed) % (2f * Mathf.PI + pause);
        float arrowPosition = Mathf.Sin(zero);
        float preOffsetTime = 0.5f;
        float postOffsetTime = 0.5f;
        if (zero >= 3f / 2f * Mathf.PI - preOffsetTime && zero <= 3f / 2f * Mathf.PI + pause + postOffsetTime)
        {
            // Inside the window the arrow holds at -1, and its height shrinks along a half sine
            // over the window's 2.6 units, by at most 1/3.5 (about 29%) at the middle.
            arrowPosition = -1f;
            arrow.sizeInMeters = new Vector2(arrowStartSize.x, arrowStartSize.y * (1f - Mathf.Sin((zero - (3f / 2f * Mathf.PI - preOffsetTime)) * Mathf.PI / (pause + preOffsetTime + postOffsetTime)) / 3.5f));
        }
        if (zero > 3f / 2f * Mathf.PI + pause + postOffsetTime)
        {
            // After the window the sine is shifted back by the pause, so it resumes as if the
            // pause had not happened.
            arrowPosition = Mathf.Sin(zero - pause);
        }

        // Lowers the arrow by half of the height it lost, following the squash.
        arrow.positionInMeters = arrowStartPosition + new Vector2(0f, arrowPosition - (arrowStartSize.y - arrow.sizeInMeters.y) / 2f);
    }

    public void Destroy()
    {
        // Hides the star particles, then tears down the pooled objects.
        UpdateController.instance.starsParticles.SetActive(false);

        GamePullController.Destroy();
    }

    private void Update(float deltaTime)
    {
        // Escape first closes open menus. The scene is left for the main menu only when
        // RemoveMenus returns false.
        if (Input.GetKeyDown(KeyCode.Escape) && !MenusController.RemoveMenus())
        {
            ScenePassageController.instance.LoadScene<MainMenuController>((a) => { Destroy(); a(); });
        }

        AnimationController.Update(deltaTime);
        // Meters per screen pixel: for example, a 10 m wide view on 1080 pixels gives about
        // 0.00926.
        SlideController.frictionDelta = CameraController.widthInMeters / Screen.width;
        SlideController.instance.Update(deltaTime);
    }
}
