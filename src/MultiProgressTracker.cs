/*
 * Counter-based tracker registered with ProgressTracking. A caller announces a batch with
 * SetupNewQueries, then reports work with StartQuery and FinishQuery. Progress counts starting a
 * query as half of it and finishing as the other half. When finished reaches total, or
 * FinishAllQuery is called, all counters reset to zero, and the tracker reads as inactive with
 * zero progress.
 */
using UnityEngine;

public class MultiProgressTracker : BaseProgressTracker {

    private int totalQueries = 0;
    private int finishedQueries = 0;
    private int startedQueries = 0;
    private string currentJob = string.Empty;

    /// <summary>
    /// BaseProgressTracker is a plain class rather than a MonoBehaviour, so Start and OnDestroy are
    /// not Unity callbacks here and the owner must call them.
    /// </summary>
    public void Start() {
        DebugTool.Log(" ADD ME TO PROGRESS TRACKER ");
        ProgressTracking.AddQuery(this);
        OnAwake();
    }

    public void OnDestroy()
    {
        ProgressTracking.RemoveQuery(this);
        OnDestroyed();
    }

    protected override void OnAwake()
    {
        
    }

    protected override void OnDestroyed()
    {
        
    }

    public override string CurrentJob {
        get {
            return currentJob;
        }

        set {
            currentJob = value;
        }
    }
    
    public override float Progress
    {
        get {
            if(totalQueries == 0) {
                return 0;
            }
            // Example: total 4, started 4, finished 2 gives (4 + 2) × 0.5 / 4 = 0.75.
            return (startedQueries + finishedQueries) * 0.5f / totalQueries;
        }
    }

    public override bool Active
    {
        get {
            return totalQueries > 0;
        }
    }

    public void SetupNewQueries(int count) {
        // AddQuery ignores duplicates, so this call only registers the tracker when it is not
        // already listed, for example after OnDestroy removed it or when Start was never called.
        ProgressTracking.AddQuery(this);
        DebugTool.Log($"<color=#20807FFF>Progress Setup: {count}</color>");
        totalQueries += count;
    }

    public void StartQuery(int count = 1) {
        startedQueries += count;
        DebugTool.Log($"<color=#20807FFF>Progress Started: {count}</color>");
    }

    public void FinishQuery(int count = 1) {
        // Finishes reported with nothing set up are ignored.
        if(totalQueries > 0) { 
            DebugTool.Log($"<color=#20807FFF>Progress Finished: {count}</color>");
            finishedQueries += count;
            // Using >= means overshooting the total still completes the batch; after the reset,
            // Active is false, so ProgressTracking leaves this tracker out of its average.
            if(finishedQueries >= totalQueries) {
                DebugTool.Log($"<color=#20807FFF>Progress Completed</color>");
                totalQueries = 0;
                finishedQueries = 0;
                startedQueries = 0;
            }
        }
    }

    /// <summary>
    /// Resets unconditionally, dropping any unfinished count.
    /// </summary>
    public void FinishAllQuery() {
         DebugTool.Log($"<color=#20807FFF>Progress Completed</color>");
        totalQueries = 0;
        finishedQueries = 0;
        startedQueries = 0;
    }

}
