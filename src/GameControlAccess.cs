/*
 * Scene entry point that switches the active game screen through GameSystem.SetGameControl. When
 * the game loads, it goes to the game screen if SetAutoPlay was called, and to the menu otherwise.
 * It then clears the flag, so autoplay applies to one load. Static calls do nothing while no
 * instance is awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameControlAccess : MonoBehaviour
{
	[SerializeField] private GameObject gameSystemRoot = null;

	[SerializeField] private GameScreen loadingControl = null;
	[SerializeField] private GameScreen gameControl = null;
	[SerializeField] private GameScreen mapControl = null;
	[SerializeField] private GameScreen menuControl = null;

    private static GameControlAccess s_instance = null;
    private static bool autoPlay = false;

    public static void SetAutoPlay()
    {
        autoPlay = true;
    }
	
	private void Awake()
	{
		s_instance = this;
		
		EventManager.Load.GameLoaded += HandleGameLoaded;
		// Keeps the game system root alive across scene loads, such as the one ResetGame starts.
		DontDestroyOnLoad(gameSystemRoot);
	}

	private void OnDestroy()
	{
		s_instance = null;
		EventManager.Load.GameLoaded -= HandleGameLoaded;
	}
	
	private void HandleGameLoaded()
	{
        if (autoPlay)
        {
            GotoGame();
        }
        else
        {
            GotoMenu();
        }
        autoPlay = false;
    }
	
	public static void ResetGame()
	{
        SceneManager.LoadScene("Reset");
    }

    public void IntroCutscene()
    {
        CutsceneController.PlayCutscene("cs_intro");
    }

	public void OpenCrafting()
	{
        // Opens crafting only when the island has a crafthut target that is fixed; otherwise
        // nothing happens.
        if (Island.instance == null)
			return;
			
		CraftHut craftHut = Island.instance.GetTarget("crafthut") as CraftHut;
			
		if(craftHut == null)
			return;

		if(craftHut.IsFixed())
		{
			MenuController.Show("CraftingMenu");
		}
	}

	public static void GotoGame()
	{
		if(s_instance == null)
		{
			return;
		}
		
		GameSystem.SetGameControl(s_instance.gameControl);
	}

	public static void GotoMap()
	{
		if(s_instance == null)
		{
			return;
		}
		
		GameSystem.SetGameControl(s_instance.mapControl);
	}

	public static void GotoMenu()
	{
		if(s_instance == null)
		{
			return;
		}

        // Clears queued menus before the menu screen takes over.
        MenuController.ClearQueue();
		GameSystem.SetGameControl(s_instance.menuControl);
	}

	public static void HideViews()
	{
		if(s_instance == null)
		{
			return;
		}
		
		// Acts on whichever screen is active, not only the four held here.
		GameSystem.ActiveGameControl.Hide();
	}
	
	public static void ShowViews()
	{
		if(s_instance == null)
		{
			return;
		}
		
		GameSystem.ActiveGameControl.Show();
	}
}
