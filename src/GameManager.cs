/*
 * Runs the menus, pause, save data and volume for the game as a single manager that persists
 * across scenes. The static state, save fields and GameState outlive scene loads and decide what
 * Start shows. Saves go through PlayerPrefs: a MainScene or empty level name means there is no
 * progress to continue. Scene changes run behind a black camera fade, and the load happens in the
 * fade's callback. Static helpers build colored meshes from 2D polygon colliders for other
 * components.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class GameManager : MonoBehaviour
{
    public static GameManager gameManager;
    public enum GameState { MAIN_MENU, GAME, PAUSED, RESTART_LEVEL, LOAD_SAVE, END_GAME };
    /// <summary>
    /// Static, so the value set before a scene load is what the next scene's objects read.
    /// </summary>
    public static GameState gameState = GameState.MAIN_MENU;
    public static string savedLevelName = "MainScene";
    public string startFromLevel = "";
    public bool showTooltips;
    public bool freeCameraMode;
    public Transform firstTooltip;
    public Transform[] startPortals;
    public static Color32 lightColor = new Color32(231, 250, 255, 120);

    public GameObject buttonContinue;
    public GameObject buttonNewGame;
    public GameObject panelMainMenu;
    public GameObject panelMainMenuOptionsButton;
    public GameObject panelNewGame;
    public GameObject panelNewGameDefaultButton;
    public GameObject panelPause;
    public GameObject panelPauseDefaultButton;
    public GameObject panelPauseOptionsButton;
    public GameObject panelOptions;
    public GameObject panelOptionsDefaultButton;
    public GameObject panelEndGame;
    public GameObject panelEndGameDefaultButton;
    public Slider musicSlider;
    public Slider soundSlider;

    public Transform collectablePrefab;
    public Transform headBulbPrefab;

    public static int savedPortalNumber;
    public static int startPortalNumber;
    public static int crystalsCollected;

    AsyncOperation ao;

    /// <summary>
    /// Remembers the last focused UI element so that Update can restore focus after it is lost, for
    /// example after a mouse click on empty space.
    /// </summary>
    GameObject lastSelected;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
        if (gameManager == null)
        {
            gameManager = GetComponent<GameManager>();
        }
        else
        {
            // The copy's whole object is removed, and the volume and cursor setup below still
            // runs for it.
            Destroy(gameObject);
        }

        // Reads volumes from PlayerPrefs. On a first run both keys are missing and read as 0.
        LoadVolume();

        // Hides and locks the cursor, so menus are driven through EventSystem selection rather
        // than pointing.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        AudioListener.pause = false;        
    }

    void Start()
    {
        HeroBehaviourScript.heroScript.StopMoving();

        lastSelected = EventSystem.current.firstSelectedGameObject;

        // RESTART_LEVEL skips the menu and starts play directly. Any other state loads the save
        // and shows the main menu with Continue or New Game focused.
        if (gameState == GameState.RESTART_LEVEL)
        {
            NewGameStart();

        }
        else
        {

            LoadGame();

            panelMainMenu.SetActive(true);

            // LoadGame returns "" when no save key exists, so an empty name is treated the same as
            // a save that never left MainScene.
            if (savedLevelName == "MainScene" || string.IsNullOrEmpty(savedLevelName))
            {
                buttonContinue.GetComponent<Button>().interactable = false;
                EventSystem.current.SetSelectedGameObject(buttonNewGame);
            }
            else
            {
                EventSystem.current.SetSelectedGameObject(buttonContinue);
            }
            firstTooltip.gameObject.SetActive(false);
        }
    }

	void Update()
	{
		if (Input.GetButtonDown("Cancel"))
		{
			switch (gameState)
			{
				case GameState.GAME:
					panelPause.SetActive(true);
					SetSelectedMenuObject(panelPauseDefaultButton);
					// A time scale of 0 freezes time-scaled motion, and pausing the AudioListener
					// silences sounds. ResumeGame undoes both.
					Time.timeScale = 0f;
					gameState = GameState.PAUSED;
					AudioListener.pause = true;
					break;
				case GameState.PAUSED:
					ResumeGame();
					break;
			}
		}

        if (EventSystem.current.currentSelectedGameObject == null)
        {
            Debug.Log("Reselecting first input");
            // Restores focus when nothing is selected. While SetSelectedMenuObject is waiting,
            // lastSelected is null, so this selects nothing.
            EventSystem.current.SetSelectedGameObject(lastSelected);
        }
        else
        {
            lastSelected = EventSystem.current.currentSelectedGameObject;
        }
    }

    void SetSelectedMenuObject(GameObject obj)
    {
        // Clears the current focus and sets the new one only at the end of the frame, after the
        // panel has been shown in this same frame.
        EventSystem.current.SetSelectedGameObject(null);
        lastSelected = null;
        StartCoroutine(WaitForSetSelectedMenuObject(obj));
    }

    IEnumerator WaitForSetSelectedMenuObject(GameObject obj)
    {
        yield return new WaitForEndOfFrame();
        EventSystem.current.SetSelectedGameObject(obj);
        lastSelected = obj;
    }

    public void ContinueGame()
    {
        panelMainMenu.SetActive(false);
        // Goes through the static instance, so the kept manager does the load even when a button
        // is wired to a later copy.
        gameManager.FadeAndLoadLevel();
    }

    public void ResumeGame()
    {
        Time.timeScale = 1f;
        panelPause.SetActive(false);
        panelOptions.SetActive(false);
        gameState = GameState.GAME;
        AudioListener.pause = false;
    }

    public void RestartLevel()
    {
        AudioListener.pause = false;
        panelPause.SetActive(false);
        gameState = GameState.RESTART_LEVEL;
        Time.timeScale = 1f;
        HeroBehaviourScript.heroScript.StopMoving();
        // FadeAndLoadLevel reloads the save first, so this reloads the last saved level, not
        // necessarily the current scene.
        FadeAndLoadLevel();
	}
	
	void DoRestart(){
		ResetGame ();
	}

    public void RestartGame()
    {
        panelEndGame.SetActive(false);
        gameState = GameState.MAIN_MENU;
        // Wipes all saved keys and then writes back the two volumes, so sound settings survive a
        // reset.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetFloat("volumeMusic", volumeMusic);
        PlayerPrefs.SetFloat("volumeSound", volumeSound);
        savedPortalNumber = 0;
        crystalsCollected = 0;
        savedLevelName = "MainScene";
        SaveGame();
        // The load happens in the fade callback, after this object has been destroyed below. The
        // callback uses only the static SceneManager, not this object.
        CameraFade.StartAlphaFade(Color.black, false, 2, 0, () => { SceneManager.LoadScene("MainScene"); });
		// The reloaded MainScene's manager and menu take over from these.
		Destroy (MenuUIBehaviour.menu.gameObject);
		Destroy (gameObject);
    }

    public void NewGame()
    {
        // With no real save, the game starts at once. Otherwise a confirmation panel appears
        // before progress is overwritten.
        if (savedLevelName == "MainScene" || string.IsNullOrEmpty(savedLevelName))
        {
            panelMainMenu.SetActive(false);
            NewGameStart();
        }
        else
        {
            panelMainMenu.SetActive(false);
            panelNewGame.SetActive(true);
            EventSystem.current.SetSelectedGameObject(panelNewGameDefaultButton);
        }
    }

    public void NewGameStart()
    {
        panelNewGame.SetActive(false);
        // Same reset as RestartGame, but it stays in the current scene instead of reloading it.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetFloat("volumeMusic", volumeMusic);
        PlayerPrefs.SetFloat("volumeSound", volumeSound);
        savedPortalNumber = 0;
        crystalsCollected = 0;
        savedLevelName = "MainScene";
        SaveGame();

        StartCoroutine(HeroCanMove());        
    }

    public IEnumerator HeroCanMove()
    {
        // Time-scaled wait, so it only completes while the time scale is above 0. Movement, the
        // first tooltip and the GAME state come on 0.1 s after the reset.
        yield return new WaitForSeconds(0.1f);
        HeroBehaviourScript.heroScript.canMove = true;
        firstTooltip.gameObject.SetActive(true);
        gameState = GameState.GAME;
    }

    public void SaveGame()
    {
        PlayerPrefs.SetInt("savedPortalNumber", savedPortalNumber);
        PlayerPrefs.SetInt("startPortalNumber", startPortalNumber);
        PlayerPrefs.SetInt("crystalsCollected", crystalsCollected);
        PlayerPrefs.SetString("savedLevelName", savedLevelName);
        // Flushes PlayerPrefs to storage at once instead of waiting for the application to quit.
        PlayerPrefs.Save();

        Debug.Log("Game saved: " + savedLevelName + " Crystals: " + crystalsCollected + " Portal num: " + startPortalNumber);
    }

    public void LoadGame()
    {
        // Missing keys read as 0 or "", which matches the reset values apart from the level name.
        savedPortalNumber = PlayerPrefs.GetInt("savedPortalNumber");
        startPortalNumber = PlayerPrefs.GetInt("startPortalNumber");
        crystalsCollected = PlayerPrefs.GetInt("crystalsCollected");
        savedLevelName = PlayerPrefs.GetString("savedLevelName");
        Debug.Log("Game loaded: " + savedLevelName + " Crystals: " + crystalsCollected + " Portal num: " + startPortalNumber);
    }

    public void FadeAndLoadLevel()
    {
        LoadGame();
        CameraFade.StartAlphaFade(Color.black, false, 2, 0, () => { LoadLevel(savedLevelName); });
    }

    public static void ResetGame()
    {
        // LoadScene finishes on the next frame, so the GAME state set on the next line is already
        // in place when the reloaded scene starts.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        gameState = GameState.GAME;
    }

    public void LoadLevelAsync(string levelName)
    {
        ao = SceneManager.LoadSceneAsync(levelName);
        // With activation allowed, the scene switches as soon as loading finishes, and nothing
        // waits on ao.
        ao.allowSceneActivation = true;
    }

    public void LoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
        gameState = GameState.GAME;
    }

    public void OptionsEnter()
    {
        if (gameState == GameState.PAUSED)
        {
            panelPause.SetActive(false);
        }
        else
        {
            panelMainMenu.SetActive(false);
        }
        // Each way into Options hides the panel it came from. OptionsExit reads the same gameState
        // to decide which panel to return to.
        panelOptions.SetActive(true);
        EventSystem.current.SetSelectedGameObject(panelOptionsDefaultButton);
    }

    public void OptionsExit()
    {
        panelOptions.SetActive(false);
        if (gameState == GameState.PAUSED)
        {
            panelPause.SetActive(true);
            EventSystem.current.SetSelectedGameObject(panelPauseOptionsButton);
        }
        else
        {
            panelMainMenu.SetActive(true);
            EventSystem.current.SetSelectedGameObject(panelMainMenuOptionsButton);
        }
    }

    public AudioMixer mixerMusic;
    public AudioMixer mixerSound;
    public float volumeMusic;
    public float volumeSound;

    public void ChangeMusicVolume()
    {
        volumeMusic = musicSlider.value;
        // The slider value is passed to the mixer's exposed MasterVolume unchanged, so the slider
        // range must match that parameter's units.
        mixerMusic.SetFloat("MasterVolume", volumeMusic);
        PlayerPrefs.SetFloat("volumeMusic", volumeMusic);
    }

    public void ChangeSoundVolume()
    {
        volumeSound = soundSlider.value;
        mixerSound.SetFloat("MasterVolume", volumeSound);
        PlayerPrefs.SetFloat("volumeSound", volumeSound);
    }

    public void LoadVolume()
    {
        volumeMusic = PlayerPrefs.GetFloat("volumeMusic");
        volumeSound = PlayerPrefs.GetFloat("volumeSound");
        mixerMusic.SetFloat("MasterVolume", volumeMusic);
        mixerSound.SetFloat("MasterVolume", volumeSound);
        // Pushes the loaded values back into the sliders, so the options panel shows the stored
        // levels.
        musicSlider.value = volumeMusic;
        soundSlider.value = volumeSound;
    }

    public void ShowEndGamePanel()
    {
        gameState = GameState.END_GAME;
        panelEndGame.SetActive(true);
        EventSystem.current.SetSelectedGameObject(panelEndGameDefaultButton);
    }

    public static void DrawMeshFromPolygonCollider2D(PolygonCollider2D pc2, MeshFilter mf)
    {
        // Each collider point becomes a vertex at z = 0. The same local XY values are reused as
        // UVs, so a texture repeats once per unit of local space.
        int pointCount = pc2.GetTotalPointCount();
        Mesh mesh = new Mesh();
        Vector2[] colliderPoints = pc2.points;
        Vector3[] pathPointVectors3 = new Vector3[pointCount];

        for (int p = 0; p < pointCount; p++)
        {
            Vector2 pointV2 = colliderPoints[p];
            pathPointVectors3[p] = new Vector3(pointV2.x, pointV2.y, 0f);
        }

        Triangulator tr = new Triangulator(colliderPoints);
        // The Triangulator's index array is used directly as the mesh triangles.
        int[] indices = tr.Triangulate();

        mesh.vertices = pathPointVectors3;
        mesh.triangles = indices;
        mesh.uv = colliderPoints;

        mf.mesh = mesh;
    }

    public static void DrawColoredMeshFromPolygonCollider2D(PolygonCollider2D pc2, MeshFilter mf, Color32 mColor)
    {

        int pointCount = pc2.GetTotalPointCount();
        Mesh mesh = new Mesh();
        Vector2[] colliderPoints = pc2.points;
        Vector3[] pathPointVectors3 = new Vector3[pointCount];
        Color32[] colors = new Color32[pointCount];

        for (int p = 0; p < pointCount; p++)
        {
            Vector2 pointV2 = colliderPoints[p];
            pathPointVectors3[p] = new Vector3(pointV2.x, pointV2.y, 0f);
            colors[p] = mColor;
        }

        Triangulator tr = new Triangulator(colliderPoints);
        int[] indices = tr.Triangulate();

        mesh.vertices = pathPointVectors3;
        mesh.triangles = indices;
        mesh.uv = colliderPoints;
        mesh.colors32 = colors;
        // Besides the per-vertex colors, this variant also recalculates normals.
        mesh.RecalculateNormals();
        mf.mesh = mesh;
    }

    /// <summary>
    /// The default second color has zero RGB, which gives a solid mColor1 fill. Otherwise each
    /// vertex blends by its local Y, clamped to 0..1: y 0 gives mColor1, y 0.5 gives the midpoint
    /// and y 1 or more gives mColor2.
    /// </summary>
    public static void ChangeColoredMeshColor(MeshFilter mf, Color32 mColor1, Color32 mColor2 = new Color32())
    {
        Color32[] colors = new Color32[mf.sharedMesh.vertices.Length];
        Vector3[] vectors = mf.sharedMesh.vertices;

        for (int v = 0; v < colors.Length; v++)
        {
            if (mColor2.r > 0 || mColor2.g > 0 || mColor2.b > 0)
            {
                colors[v] = Color32.Lerp(mColor1, mColor2, vectors[v].y);
            }
            else
            {
                colors[v] = mColor1;
            }
        }

        // Writes to the shared mesh, so every filter using that mesh changes color.
        mf.sharedMesh.colors32 = colors;
    }
}
