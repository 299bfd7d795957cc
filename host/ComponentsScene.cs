// The start: the helper components of the Loading scene, each on the object the scene puts it on:
// the camera helpers on the main camera or the sprite, mesh and collider they fit to its view, the
// canvas helpers on the canvas and the controls they serve, and the rest beside the objects they
// work for. A camera field names the main camera, as the scene sets it.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void BuildComponents(GameObject camera, Transform canvas)
	{
		Camera main = camera.GetComponent<Camera>();
		camera.AddComponent<CameraClamp>();
		Set(camera.AddComponent<CameraViewport>(), "mainCamera", main);
		Set(Helper(canvas, "PreviewRect", typeof(RectTransform), typeof(CameraViewportToRectTransform)), "mainCamera", main);
		Helper(null, "Background", typeof(SpriteRenderer), typeof(FitSpriteInCameraRect));
		Set(Helper(null, "Sea", typeof(MeshFilter), typeof(ScaleMeshInCameraRect)), "_Camera", main);
		Set(Helper(null, "Edge", typeof(BoxCollider), typeof(AnchorColliderInCamera)), "_Camera", main);
		Set(Helper(canvas, "Preview", typeof(RectTransform), typeof(RawImage), typeof(RenderTextureToRectTransform)), "mainCamera", main);

		canvas.gameObject.AddComponent<CanvasAnchorFix>();
		canvas.gameObject.AddComponent<DragTresholdFix>();
		Helper(canvas, "Marker", typeof(RectTransform), typeof(WorldToCanvasPositioner));
		Helper(canvas, "WeatherEffects", typeof(UIWeatherEffects));
		canvas.Find("CheatUI/Console(Clone)/Editor/Region/MainCheatWindow").gameObject.AddComponent<UIDragAndDrop>();
		canvas.Find("CheatUI/Console(Clone)/Editor/Region/InventoryEditor/tools").gameObject.AddComponent<DropdownFixer>();
		canvas.Find("AlertPop/m_textMessage").gameObject.AddComponent<I2.Loc.LocalizationParamsManager>();

		Helper(null, "LoadingEffects", typeof(DestroyOnSceneChange));
		Helper(null, "Effects", typeof(QuickAnimator), typeof(AnimatorSortOrder));
		Helper(null, "Mask", typeof(SpriteRenderer), typeof(SetRenderQueue), typeof(StencilMask));
		Helper(null, "NetworkTracker", typeof(NetworkTracker), typeof(CloudScriptTesting));
		Helper(null, "ResetProfile", typeof(ResetProfile));
	}

	/// <summary>
	/// An active object carrying the components, under parent (the scene's root when null); the
	/// last component is returned.
	/// </summary>
	static Component Helper(Transform parent, string name, params System.Type[] components)
	{
		GameObject go = Make(name, parent, components);
		go.SetActive(true);
		return go.GetComponent(components[components.Length - 1]);
	}
}
