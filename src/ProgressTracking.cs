/*
 * Persistent registry of progress trackers behind static methods. Awake records the instance and
 * keeps it across scene loads, and trackers add and remove themselves. GetProgress averages
 * Progress over active trackers only, IsActive reports whether any tracker is active, and
 * GetCurrentJob joins the localized labels of active trackers one per line. Each static method
 * returns a neutral value when no instance exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProgressTracking : MonoBehaviour {

	static ProgressTracking s_instance = null;
	/// <summary>
	/// Holds no duplicates, because AddQuery checks Contains before adding.
	/// </summary>
	List<BaseProgressTracker> queryBases = new List<BaseProgressTracker>();

	public static bool Exists()
	{
		return s_instance != null;
	}

	void Awake()
	{
		// A later Awake overwrites this reference, and any instance's OnDestroy clears it.
		s_instance = this;
        DontDestroyOnLoad(gameObject);
        DebugTool.Log("STARTED PROGRESS TRACKING");
    }

    void OnDestroy()
    {
    	s_instance = null;
    }

    public static void AddQuery(BaseProgressTracker query)
    {
    	if(s_instance == null) { return; }
    	if (s_instance.queryBases.Contains(query)) { return; }

    	s_instance.queryBases.Add(query);
    	DebugTool.Log ("Added tracker " + s_instance.queryBases.Count);
    }

    public static void RemoveQuery(BaseProgressTracker query)
    {
        if(s_instance == null) { return; }
        if(!s_instance.queryBases.Contains(query)) { return; }

    	s_instance.queryBases.Remove(query);
    }

    public static float GetProgress(bool default_completed = false)
    {
    	// default_completed chooses whether "nothing to measure" reads as 1 or 0; it applies both
    	// without an instance and with no active tracker.
    	if(s_instance == null) { return default_completed ? 1 : 0; }
    	int count = 0;
    	float progress = 0.0f;
    	for(int i = 0; i < s_instance.queryBases.Count; i++)
    	{
            BaseProgressTracker track = s_instance.queryBases[i];
            if(!track.Active) { continue; }
            count++;
    		progress += track.Progress;
    	}
        if(count == 0) { return default_completed ? 1 : 0; }
    	// Example: active trackers at 0.5 and 1.0 give 0.75; inactive trackers are left out and do
    	// not lower the average.
    	return progress / count;
    }

    public static bool IsActive()
    {
    	if(s_instance == null) { return false; }
    	for(int i = 0; i < s_instance.queryBases.Count; i++)
    	{
    		if(s_instance.queryBases[i].Active) {
    			return true;
    		}
    	}
    	return false;
    }

    public static string GetCurrentJob()
    {
        if(s_instance == null) { return string.Empty; }
        string job = string.Empty;
        string temp = string.Empty;
        for(int i = 0; i < s_instance.queryBases.Count; i++)
        {
            if(s_instance.queryBases[i].Active)
            {
                temp = Utils.Localize(s_instance.queryBases[i].CurrentJob);
                // Labels whose localized text is empty are skipped, and a newline goes only
                // between non-empty labels.
                if(!string.IsNullOrEmpty(temp)) {
                    if(!string.IsNullOrEmpty(job)) { job += "\n"; }
                    job += Utils.Localize(s_instance.queryBases[i].CurrentJob);
                }
            }
        }
        return job;
    }

}
