/// <summary>
/// The overlay shown while a scene loads.
/// </summary>
public class SceneLoadControl : ActiveOverlay<SceneLoadControl>
{
}
