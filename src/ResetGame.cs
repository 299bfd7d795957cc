/*
 * Restarts the game from scratch. Start destroys each root object except "Main Camera", two plugin
 * roots kept by name and this object, then removes the AlertPop and unloads unused assets. Update
 * loads the "Loading" scene on a later frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class ResetGame : MonoBehaviour {

	private bool startReset = false;
    private int counter = 0;

    void Start()
    {
        DebugTool.Log("<color=red>GAME RESET</color>");

         GameObject[] checkObjects = FindObjectsOfType<GameObject>();
        List<GameObject> removeObjects = new List<GameObject>();
        for(int i = 0; i < checkObjects.Length; i++)
        {
            // Only root objects are collected, since destroying a root also destroys its children.
            if((checkObjects[i] != null) && (checkObjects[i].transform.parent == null))
            {
                if(checkObjects[i].name == "Main Camera" || checkObjects[i].name == "prime[31]" || checkObjects[i].name == "UnityFacebookSDKPlugin")  {
                    continue;
                }
                if(checkObjects[i] == gameObject) { continue; }
                removeObjects.Add(checkObjects[i]);
            }
        }

         for(int i = 0; i < removeObjects.Count; i++)
        {
            if(removeObjects[i] != null)
            Destroy(removeObjects[i]);
        }
        if(AlertPop.Exists()) {
            AlertPop.Destroy();
        }

        checkObjects = null;
        removeObjects.Clear();
        removeObjects = null;


		Resources.UnloadUnusedAssets ();
		startReset = true;
    }

    void Update()
    {
        counter++;
        // The first Update raises counter to 1, so the load happens on the second Update, after
        // the Destroy calls made in Start have taken effect.
        if(startReset && counter > 1)
        {
            // Cleared first so LoadScene runs only once.
            startReset = false;
            SceneManager.LoadScene("Loading");
        }
    }
}
