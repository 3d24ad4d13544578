/*
 * Boot component of the loading scene. On the first run it picks the 1x or 2x tk2d texture
 * platform, sets the resolution scale, creates the shared Globals managers once, and then loads
 * the main scene asynchronously. When init has already run or the main scene is already active, it
 * sets nothing up and loads nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadAdmin : MonoBehaviour
{
    public Camera cameraGame;
    public tk2dCamera tk2dCameraGame;
    public GameObject prefabPlatformAmazon;
    public GameObject prefabPlatformGooglePlay;
    public GameObject prefabPlatformiOS;
    public GameObject prefabPlatformMacAppStore;
    public GameObject prefabPlatformWindowsUniversal;
    public GameObject prefabPlatformWeb;
    public GameObject prefabPlatformPc;

    void Awake()
    {
        // dontStart also stops Start from loading the main scene a second time.
        if (Globals.hasRunInit || SceneManager.GetActiveScene().name == Globals.SCENE_MAIN)
        {
            dontStart = true;
            return;
        }

        Globals.loadAdmin = this;
       
        Screen.fullScreen = !Globals.HasBelowAndroid8();
       
        Application.runInBackground = false;

        string platform = Globals.TK2DSYSTEM_1X;

        try
        {
            // 2x needs a shorter screen side of at least 720 pixels and 4096 texture support:
            // 1280x720 qualifies, 1024x600 stays 1x, and any exception keeps 1x.
            if (Mathf.Min(cameraGame.pixelWidth, cameraGame.pixelHeight) >= 720 && SystemInfo.maxTextureSize >= 4096)
            {
                platform = Globals.TK2DSYSTEM_2X;
                Globals.is2x = true;
            }
        }
        catch (System.Exception)
        {
        }

        tk2dSystem.CurrentPlatform = platform;

        ScreenOrientation screenOrientationAtStart = Screen.orientation;
        Globals.SetGameResolutionScale(cameraGame, tk2dCameraGame, screenOrientationAtStart);

        Init();
    }
    
    public void Init()
    {
        // Runs once per process, and each manager is created only if it is absent.
        if (Globals.hasRunInit) { return; }
        Globals.hasRunInit = true;

        Globals.textManager = new TextManager();
        Globals.textManager.Refresh();
      
        Globals.ReplacePcBuildText();

        if (Globals.options == null)
        {
            Globals.options = new Options();
        }

        Globals.cameraGame = cameraGame;

        if (Globals.goalManager == null)
        {
            Globals.goalManager = new GoalManager();
        }

        if (Globals.platform == null)
        {
            Globals.platform = new NorvitiaPlatform();
        }
    }

    private void StartScene()
    {
        if (!dontStart)
        {
            SceneManager.LoadSceneAsync(Globals.SCENE_MAIN);
        }
    }
    
    /// <summary>
    /// Set in Awake and read by StartScene.
    /// </summary>
    private bool dontStart = false;
    void Start()
    {
        StartScene();
    }
}
