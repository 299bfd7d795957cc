/*
 * Builds single UI objects without starting a game and checks the pixel rects, sizes and positions
 * the canvas helpers work out. Where a helper keeps its result in a private field, Field reads it
 * by reflection.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The helpers that fit cameras, textures, masks and rects to the UI; the screen is 1920 x 1080.
/// </summary>
public class CanvasHelperTests : GameTest
{
	/// <summary>
	/// A wrong name makes GetField return null, and GetValue on that null throws
	/// NullReferenceException.
	/// </summary>
	static T Field<T>(object owner, string name)
	{
		return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}

	[Fact]
	public void ACameraViewportIsPaddedAndLetterboxedInsideItsPanel()
	{
		// The main camera shows 10 units down the screen's 1080 pixels: the 4-unit panel at its
		// centre spans 744 to 1176 across and 324 to 756 down.
		CameraViewportToRectTransform viewport = new GameObject("Panel", typeof(RectTransform)).AddComponent<CameraViewportToRectTransform>();
		((RectTransform)viewport.transform).sizeDelta = new Vector2(4f, 4f);
		viewport.PaddingTop = 10;
		viewport.PaddingBottom = 20;
		viewport.SetAspectRatio(2, 1);

		// The padded panel is 432 x 402 from 344 up; at 2:1 the view is 216 high, centred in it.
		Rect view = Field<Camera>(viewport, "cameraToControl").pixelRect;
		// x stays at the panel's left edge, 744, because the full width fits 2:1: 432 / 2 = 216,
		// and 216 is no more than 402.
		Assert.Equal(744f, view.x, 2);
		// 437 = 344 + (402 − 216) / 2, with the letterbox gap split evenly above and below.
		Assert.Equal(437f, view.y, 2);
		Assert.Equal(432f, view.width, 2);
		Assert.Equal(216f, view.height, 2);
	}

	[Fact]
	public void ACanvasAnchorFixInsetsItsRectByItsPadding()
	{
		RectTransform parent = new GameObject("Parent", typeof(RectTransform)).GetComponent<RectTransform>();
		GameObject go = new GameObject("Fixed", typeof(RectTransform));
		go.transform.SetParent(parent, false);
		CanvasAnchorFix fix = go.AddComponent<CanvasAnchorFix>();
		RectOffset padding = Field<RectOffset>(fix, "padding");
		padding.left = 10;
		padding.right = 20;
		padding.top = 5;
		padding.bottom = 15;
		// Turning the component off and on again makes the padding set after AddComponent take
		// effect.
		fix.enabled = false;
		fix.enabled = true;

		Rect rect = ((RectTransform)go.transform).rect;
		// 70 = 100 − 10 − 20 and 80 = 100 − 5 − 15, so the parent's rect is 100 x 100; offsetMin
		// holds the left and bottom insets.
		Assert.Equal(70f, rect.width, 3);
		Assert.Equal(80f, rect.height, 3);
		Assert.Equal(new Vector2(10f, 15f), ((RectTransform)go.transform).offsetMin);
	}

	[Fact]
	public void ARectFollowsARectOfAnotherCanvasAtItsOffset()
	{
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
		GameObject proxy = new GameObject("Proxy", typeof(RectTransform));
		proxy.transform.SetParent(canvas.transform, false);
		GameObject other = new GameObject("Other", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
		RectTransform follow = new GameObject("Follow", typeof(RectTransform)).GetComponent<RectTransform>();
		follow.SetParent(other.transform, false);
		follow.sizeDelta = new Vector2(20f, 20f);
		follow.localPosition = new Vector3(50f, 30f, 0f);

		proxy.AddComponent<CanvasToCanvasPositioner>().Setup(follow, new Vector2(10f, 0f));
		// One frame passes before the proxy's placement is read.
		Frames(1);
		// The position carries over unscaled: (50, 30) plus the offset (10, 0) is (60, 30), and
		// the size is copied as is.
		Assert.Equal(new Vector2(60f, 30f), ((RectTransform)proxy.transform).anchoredPosition);
		Assert.Equal(new Vector2(20f, 20f), ((RectTransform)proxy.transform).sizeDelta);
	}

	[Fact]
	public void APreviewRendersIntoATextureOfItsRectOnTheCameraGivenAndKeepsItWhileTooSmall()
	{
		GameObject go = new GameObject("Preview", typeof(RectTransform), typeof(RawImage));
		((RectTransform)go.transform).sizeDelta = new Vector2(2f, 2f);
		RenderTextureToRectTransform preview = go.AddComponent<RenderTextureToRectTransform>();
		Frames(1);
		// 2 units at 108 pixels per unit (1080 / 10) give a texture 216 pixels wide.
		Assert.Equal(216, preview.PreviewCamera.targetTexture.width);

		GameObject holder = new GameObject("Holder");
		// Setting the holder moves the preview camera onto it, and the texture size is kept.
		preview.PreviewCameraObject = holder;
		Assert.Same(holder, preview.PreviewCamera.gameObject);
		Assert.Equal(216, holder.GetComponent<Camera>().targetTexture.width);

		// Too small for a texture: the image hides and the camera keeps drawing into its texture.
		((RectTransform)go.transform).sizeDelta = new Vector2(0.001f, 0.001f);
		preview.UpdateRect();
		Frames(1);
		Assert.Equal(Color.clear, go.GetComponent<RawImage>().color);
		Assert.True(holder.GetComponent<Camera>().targetTexture != null);
	}

	[Fact]
	public void AStencilMaskMakesOneMaterialPerEnableAndTakesItsMaterialsAlong()
	{
		GameObject go = new GameObject("Mask", typeof(SpriteRenderer));
		SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
		StencilMask mask = go.AddComponent<StencilMask>();
		// The material in place when the mask is first enabled is destroyed once the mask is
		// turned off.
		Material first = renderer.sharedMaterial;
		mask.enabled = false;
		Material sprites = renderer.sharedMaterial;
		mask.enabled = true;
		// A destroyed Unity object compares equal to null, and these checks rely on that.
		Assert.True(first == null);

		Material second = renderer.sharedMaterial;
		// Destroying the object must also destroy the mask's second material and the sprites
		// material put back when the mask was turned off.
		Object.Destroy(go);
		Frames(1);
		Assert.True(second == null);
		Assert.True(sprites == null);
	}
}
