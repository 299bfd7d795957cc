/// <summary>
/// Plays keyframe animations made of nodes and exposes the blended position, scale and rotation
/// through properties for other code to read. A Play overload picks the animation, either by
/// reference or by the first matching id in the serialized list, and Play() then starts or resumes
/// the timing. Update calls NextStep in a loop so that one long frame can cross several nodes, and
/// SetOutput blends the current node toward m_nextStep. Pause stores the pause time so that a later
/// resume can shift the start times forward. Stop, or the end of a non-looping run, resets all
/// timing fields to -1 and the steps to 0 and 1.
/// </summary>
[UnityEngine.ExecuteInEditMode]
public class QuickAnimator : UnityEngine.MonoBehaviour {
    public delegate void QA_AnimIndexDelegate(QuickAnimAnimation animation, int index);

    [UnityEngine.SerializeField]
    private QuickAnimAnimation m_animation;
    [UnityEngine.SerializeField]
    private System.Collections.Generic.List< QuickAnimAnimation > m_animations = new System.Collections.Generic.List< QuickAnimAnimation >();

    /// <summary>
    /// A value of -1 in these three timestamps means "not set". Play and the properties branch on
    /// that value.
    /// </summary>
    private float m_startedAt = -1;
    private float m_stepStartedAt = -1;
    private float m_pausedAt = -1;
    private float m_totalPauseTime = 0;
    private bool m_playing = false;
    private int m_currentStep = 0;
    /// <summary>
    /// Index of the node being blended toward. When looping it wraps to 0, so the last node blends
    /// back into the first.
    /// </summary>
    private int m_nextStep = 1;

    [UnityEngine.SerializeField]
    private bool m_loop;

    [UnityEngine.SerializeField]
    private bool m_playOnAwake;

    public event QA_AnimIndexDelegate AnimationPlaying;
    public event QA_AnimIndexDelegate AnimationStopped;
    public event QA_AnimIndexDelegate AnimationUpdate;

    private void OnAnimationPlaying() {
        if( AnimationPlaying != null ) {
            AnimationPlaying( m_animation, m_currentStep );
        }
    }

    private void OnAnimationStopped() {
        if( AnimationStopped != null ) {
            AnimationStopped( m_animation, m_currentStep );
        }
    }

    private void OnAnimationUpdate() {
        if( AnimationUpdate != null ) {
            AnimationUpdate( m_animation, m_currentStep );
        }
    }

    #region OUTPUT
    private UnityEngine.Vector2 m_outputPosition = UnityEngine.Vector2.zero;
    private UnityEngine.Vector2 m_outputScale = UnityEngine.Vector2.one;
    private float m_outputRotation = 0;

    public UnityEngine.Vector2 Position { get { return m_outputPosition; } }
    public UnityEngine.Vector2 Scale { get { return m_outputScale; } }
    public float Rotation { get { return m_outputRotation; } }
    #endregion

    public bool Loop { get { return m_loop; } set { m_loop = value; } }

    public QuickAnimAnimation CurrentAnimation { get { return m_animation; } }
    public bool IsPlaying { get { return m_playing; } }
    public int CurrentStep { get { return m_currentStep; } }
    public int CurrentNextStep { get { return m_nextStep; } }
    /// <summary>
    /// Subtracts any ongoing pause so the value stops growing while paused. Example: step started
    /// at 2 and paused at 5; at time 8 this gives 8-2-3=3.
    /// </summary>
    public float CurrentStepTime { get { if( m_stepStartedAt == -1 ) { return 0; } float paused = 0; if( m_pausedAt >= 0 ) { paused = UnityEngine.Time.time - m_pausedAt; } return UnityEngine.Time.time - m_stepStartedAt - paused; } }
    public float CurrentStepLength { get { if( m_animation == null || m_currentStep >= m_animation.nodes.Count ) { return 0; } return m_animation.nodes[ m_currentStep ].time; } }
    public float CurrentTime { get { if( m_startedAt == -1 ) { return 0; } float paused = 0; if( m_pausedAt >= 0 ) { paused = UnityEngine.Time.time - m_pausedAt; } return UnityEngine.Time.time - m_startedAt - paused; } }
    public float CurrentLength {
        get {
            if( m_animation == null ) { return 0; }
            float l = 0;
            // A non-looping run leaves out the last node's time, because that node is only the end
            // pose. Example: node times 1,2,3 give 3, or 6 when looping.
            for( int i = 0; i < m_animation.nodes.Count - ( m_loop ? 0 : 1 ); i++ ) {
                l += m_animation.nodes[ i ].time;
            }
            return l;
        }
    }

    private void Awake() {
        if( m_playOnAwake ) { Play(); }
    }

    public void Play( string animation, bool loop ) {
        m_loop = loop;
        Play( animation );
    }

    /// <summary>
    /// Only the first animation whose id matches is played; with no match nothing happens.
    /// </summary>
    public void Play( string animation ) {
        for( int i = 0; i < m_animations.Count; i++ ) {
            if( m_animations[ i ].id == animation ) {
                Play( m_animations[ i ] );
                return;
            }
        }
    }

    public void Play( QuickAnimAnimation animation, bool loop ) {
        m_loop = loop;
        Play( animation );
    }

    public void Play( QuickAnimAnimation animation ) {
        // Ignored while already playing, so another animation only takes over after a Pause or
        // Stop.
        if( animation == null || m_playing ) {
            return;
        }

        m_animation = animation;
        Play();
    }

    public void Play( bool loop ) {
        m_loop = loop;
        Play();
    }

    public void Play() {
        if( m_playing || m_animation == null ) {
            return;
        }

        // When resuming, both start times move forward by the pause length so that elapsed time
        // leaves out the pause. Example: step started at 2, paused at 5, resumed at 8;
        // m_stepStartedAt becomes 5, so 3 seconds have elapsed.
        float pauseDelta = 0;
        if( m_pausedAt >= 0 ) {
            pauseDelta = UnityEngine.Time.time - m_pausedAt;
            m_totalPauseTime += pauseDelta;
            m_pausedAt = -1;
        }

        if( m_stepStartedAt == -1 ) {
            m_stepStartedAt = UnityEngine.Time.time;
        } else {
            m_stepStartedAt += pauseDelta;
        }
        // m_startedAt of -1 means a fresh start rather than a resume, so the steps restart at node
        // 0.
        if( m_startedAt == -1 ) {
            m_currentStep = 0;
            m_nextStep = 1;
            m_startedAt = UnityEngine.Time.time;
        } else {
            m_startedAt += pauseDelta;
        }

        // With fewer than two nodes m_playing stays false, yet the playing event still fires and
        // Update returns at once.
        if( m_currentStep < m_animation.nodes.Count - 1 ) {
            m_playing = true;
        }
        OnAnimationPlaying();
        // Running Update here makes the outputs valid in the same frame that Play was called.
        Update();
    }

    public void Pause() {
        if( !m_playing || m_animation == null ) {
            return;
        }
        OnAnimationStopped();
        m_playing = false;
        m_pausedAt = UnityEngine.Time.time;
    }

    public void Stop() {
        if( !m_playing ) {
            return;
        }
        // Writes the outputs for node 0 at percent 0 before the step indices are reset.
        SetOutput( 0, 0 );
        if( m_animation != null ) {
            OnAnimationStopped();
        }
        m_playing = false;
        m_pausedAt = -1;
        m_totalPauseTime = 0;

        m_currentStep = 0;
        m_nextStep = 1;
        m_startedAt = -1;
        m_stepStartedAt = -1;
    }

    private void Update() {
        if( !m_playing || m_animation == null ) {
            return;
        }

        float currTime = 0;
        float overTime = 0;
        // Each pass takes elapsed time from the m_stepStartedAt that NextStep may have moved.
        // Example: node time 0.5 and elapsed 0.7 give overTime 0.2, so the next step counts as
        // started 0.2 seconds ago.
        do {
            currTime = UnityEngine.Time.time - m_stepStartedAt;
            overTime = currTime - m_animation.nodes[ m_currentStep ].time;
        } while( NextStep( overTime ) );
        
        if( m_playing ) {
            // currTime - overTime equals the current node's time, so this is the fraction of the
            // step done, e.g. 0.3/0.5 = 0.6.
            SetOutput( currTime / ( currTime - overTime ), m_currentStep );
        }
    }

    private void SetOutput( float percent, int step ) {
        // For a missing animation or an out-of-range step, the outputs are set to identity values.
        if( m_animation == null || step < 0 || step >= m_animation.nodes.Count ) {
            m_outputPosition = UnityEngine.Vector2.zero;
            m_outputScale = UnityEngine.Vector2.one;
            m_outputRotation = 0;
            return;
        }

        // Pinch and smooth blend toward the next node only if that node's interpolateInto is set;
        // otherwise the next node's values apply for the whole step. The percent is then reshaped
        // by them.
        float intPinch = UnityEngine.Mathf.Lerp( m_animation.nodes[ step ].pinch, m_animation.nodes[ m_nextStep ].pinch, m_animation.nodes[ m_nextStep ].interpolateInto ? percent : 1 );
        float intSmooth = UnityEngine.Mathf.Lerp( m_animation.nodes[ step ].smooth, m_animation.nodes[ m_nextStep ].smooth, m_animation.nodes[ m_nextStep ].interpolateInto ? percent : 1 );
        percent = Utils.Smooth01( Utils.Pinch01( percent, intPinch ), intSmooth );

        m_outputPosition = UnityEngine.Vector2.Lerp( m_animation.nodes[ step ].position, m_animation.nodes[ m_nextStep ].position, percent );
        m_outputScale = UnityEngine.Vector2.Lerp( m_animation.nodes[ step ].scale, m_animation.nodes[ m_nextStep ].scale, percent );
        m_outputRotation = UnityEngine.Mathf.Lerp( m_animation.nodes[ step ].rotation, m_animation.nodes[ m_nextStep ].rotation, percent );
    }
    
    private bool NextStep( float overStepTime ) {
        // A negative overrun means the current step has not finished, which ends Update's loop.
        if( overStepTime < 0 ) {
            return false;
        }

        m_currentStep++;
        m_nextStep++;
        if( m_nextStep >= m_animation.nodes.Count ) {
            m_nextStep = 0;
        }

        // On reaching the last node, a looping run keeps going and blends that node into node 0.
        // m_currentStep wraps only once it passes the last index.
        if( m_currentStep >= m_animation.nodes.Count - 1 ) {
            if( m_loop ) {
                if( m_currentStep >= m_animation.nodes.Count ) {
                    m_currentStep = 0;
                }
                m_stepStartedAt = UnityEngine.Time.time - overStepTime;
                OnAnimationUpdate();
            } else {
                // With next equal to the last index, percent 1 holds the final node's pose. State
                // is then reset as in Stop, and false ends Update's loop.
                m_nextStep = m_currentStep;
                SetOutput( 1, m_animation.nodes.Count - 1 );
                m_playing = false;
                OnAnimationStopped();
                m_pausedAt = -1;
                m_totalPauseTime = 0;

                m_currentStep = 0;
                m_nextStep = 1;
                m_startedAt = -1;
                m_stepStartedAt = -1;
                return false;
            }
        } else {
            m_stepStartedAt = UnityEngine.Time.time - overStepTime;
            OnAnimationUpdate();
        }
        return true;
    }
}
