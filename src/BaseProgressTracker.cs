/*
 * Abstract progress source polled by ProgressTracking, exposing a progress value, an active flag
 * and a current job label.
 */
using UnityEngine;

public abstract class BaseProgressTracker  {

    protected abstract void OnAwake();
    protected abstract void OnDestroyed();

    public abstract float Progress { get; }
    public abstract bool Active { get; }
    public abstract string CurrentJob { get; set; }
}
