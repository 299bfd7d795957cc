/*
 * Holds the cloud and snow overlay sprites and keeps sound falloff matched to the game camera's
 * zoom. A static instance lets SetCloud tint both sprites from anywhere, with the snow alpha taken
 * from the snow amount. When a scene change lands in the game scene, it looks up the game camera.
 * LateUpdate then recalculates the SoundController dropoff values whenever the camera's
 * orthographic size changes. In other scenes the camera is cleared and nothing is updated.
 */
using UnityEngine;

public class UIWeatherEffects : MonoBehaviour {

    private static UIWeatherEffects s_instance = null;

    [SerializeField]
    private SpriteRenderer cloudSprite;

    [SerializeField]
    private SpriteRenderer snowSprite;

    [SerializeField]
    private Camera uiCamera;

    private Camera camera;

    private float deltaOutput;

    private float cameraSize;

    private float lastIntensity;

    private ParticleSystem.Particle[] particles;

    private ParticleSystem.Particle[] splashParticles;

    private float cameraLastSize = -1;

    public static void SetCloud(Color color, float snow) {
        if (s_instance == null) {
            return;
        }

        Color snowColor = color;
        // The snow alpha is the snow value times 0.4, so snow 1 gives 0.4. The colour's own alpha
        // applies only to the cloud.
        snowColor.a = snow * 0.4f;
        s_instance.snowSprite.color = snowColor;
        s_instance.cloudSprite.color = color;
    }

    private void Awake() {
        s_instance = this;
        EventManager.System.SceneFullyChanged += HandleSceneFullyChanged;
        EventManager.System.HighQualityToggled += HandleHQMode;
        cameraLastSize = -1;
    }

    private void OnEnable() {
        if (GameSave.Settings != null) {
            // Once settings exist, enabling switches the whole object off unless high quality is
            // on.
            this.gameObject.SetActive(GameSave.Settings.hq);
        }
    }

    private void OnDestroy() {
        s_instance = null;
        EventManager.System.SceneFullyChanged -= HandleSceneFullyChanged;
        EventManager.System.HighQualityToggled -= HandleHQMode;
    }

    /// <summary>
    /// Later toggles affect only the cloud sprite; the snow sprite and this object keep their
    /// state.
    /// </summary>
    private void HandleHQMode(bool hq) {
        cloudSprite.gameObject.SetActive(hq);
    }

    private void HandleSceneFullyChanged(GameScenes new_scene, GameScenes old_scene) {
        if (new_scene == GameScenes.GAME) {
            camera = Utils.GetCameraForLayer("Default", "NotMain");
			// Dropoff falls and Dropat rises as the camera zooms out: size 32 gives 1 and 0.125,
			// and size 64 gives 0.5 and 0.25.
			SoundController.GlobalDropoff = 32f / camera.orthographicSize;
			SoundController.GlobalDropat = camera.orthographicSize / (32f * 8f);
			cameraLastSize = camera.orthographicSize;
        }
        else {
            camera = null;
        }
    }

    void LateUpdate() {
        if (camera == null) {
            return;

        }
        if (camera.orthographicSize != cameraLastSize) {
            SoundController.GlobalDropoff = 32f / camera.orthographicSize;
            SoundController.GlobalDropat = camera.orthographicSize / (32f * 8f);
            cameraLastSize = camera.orthographicSize;

        }
    }
}
