/// <summary>
/// The screen shown during a transition between screens.
/// </summary>
public class TransitionScreen : ActiveOverlay<TransitionScreen>
{
}
