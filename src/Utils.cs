/*
 * Static helpers that a Unity game calls from many places: localized text lookup with "[n]"
 * placeholder filling, easing curves over a 0–1 input, proximity and Bezier math, pushing a UI
 * rect out of a sprite's box, CanvasScaler scale estimates, camera lookup by culling layer, number
 * and timer formatting, directory copying, Roman numerals, a name filter and a transform path
 * printer. The timer formatters pass their pieces to the params overload of Localize, so timer
 * entries need "[0]", "[1]" placeholders. Most methods are pure, and the only shared state is the
 * start time that the static constructor sets once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Utils
{
	#region Properties
	
	/// <summary>
	/// Wall-clock moment the static constructor ran. It is the only state the class holds.
	/// </summary>
	private static DateTime m_StartTime;
	
	/// <summary>
	/// Seconds elapsed since the class was first initialized, measured with DateTime.UtcNow rather
	/// than Unity's Time, so it counts from the first use of Utils, not from app launch.
	/// </summary>
	public static float realtimeSinceStartup
	{
		get
		{
			var span = DateTime.UtcNow.Subtract(m_StartTime);
			return (float)span.TotalSeconds;
		}
	}
	
	#endregion
	
	#region Constructors
	
	/// <summary>
	/// Runs once, before any member of Utils is first used, and fixes the zero point for
	/// realtimeSinceStartup.
	/// </summary>
	static Utils()
	{
		m_StartTime = DateTime.UtcNow;
	}
	
	#endregion

	#region String

	/// <summary>
	/// Trailing spaces are trimmed before the lookup, so "Key " and "Key" resolve alike. The result
	/// is true only when the lookup gives a non-empty string.
	/// </summary>
	public static bool CanLocalize(this string key)
	{
		return !string.IsNullOrEmpty(I2.Loc.ScriptLocalization.Get(key.TrimEnd(' ')));
	}

	/// <summary>
	/// Returns noKeyText for a null key or an empty lookup result. Otherwise it returns the
	/// translation with each literal two-character "\n" turned into a real line break.
	/// </summary>
	public static string TryLocalize(this string key, string noKeyText)
	{
		if(key == null)
		{
			return noKeyText;
		}
		var text = I2.Loc.ScriptLocalization.Get(key.TrimEnd(' '));
		if(string.IsNullOrEmpty(text))
		{
			return noKeyText;
		}
		return text.Replace("\\n", "\n");
	}
	
	/// <summary>
	/// Same as TryLocalize, but it falls back to the key itself, untrimmed, so a missing entry
	/// shows the raw key on screen.
	/// </summary>
	public static string Localize(this string key)
	{
		if(key == null)
		{
			return key;
		}
		var text = I2.Loc.ScriptLocalization.Get(key.TrimEnd(' '));
		if(string.IsNullOrEmpty(text))
		{
			return key;
		}
		return text.Replace("\\n", "\n");
	}
	
	/// <summary>
	/// Fills numbered placeholders by index: with replace ("05", "02"), each "[0]" becomes "05" and
	/// each "[1]" becomes "02". A missing entry falls back to the key, and placeholders are still
	/// filled in it. The "\n" conversion runs after filling, so a replacement that contains "\n" is
	/// converted too.
	/// </summary>
	public static string Localize(this string key, params string[] replace)
	{
		var text = I2.Loc.ScriptLocalization.Get(key.TrimEnd(' '));
		
		if(string.IsNullOrEmpty(text))
		{
			text = key;
		}
		
		for(var i = 0; i < replace.Length; i++)
		{
			text = text.Replace("[" + i + "]", replace[i]);
		}

		return text.Replace("\\n", "\n");
	}
	
	/// <summary>
	/// Only the first character is upper-cased, using the current culture. Strings of length 0 or 1
	/// go through ToUpper whole, so "" stays "" and "a" gives "A".
	/// </summary>
	public static string FirstLetterToUpper(this string str)
	{
		if(str == null)
		{
			return null;
		}
		if(str.Length > 1)
		{
			return char.ToUpper(str[0]) + str.Substring(1);
		}
		return str.ToUpper();
	}

	#endregion

	#region Curves

	/// <summary>
	/// Ease-out curve: 1 - (1 - t)^pinch, clamped to 0–1. With pinch 2, t = 0.5 gives 1 - 0.25 =
	/// 0.75, and pinch 1 is linear.
	/// </summary>
	public static float Pinch01(float t, float pinch = 1.0f)
	{
		return Mathf.Clamp01(-Mathf.Pow(1.0f - t, pinch) + 1.0f);
	}
	
	/// <summary>
	/// Ease-in mirror of Pinch01. For t in 0–1 it equals t^pinch, so pinch 2 with t = 0.5 gives
	/// 0.25.
	/// </summary>
	public static float ReversePinch01(float t, float pinch = 1.0f)
	{
		return 1.0f - Mathf.Clamp01(-Mathf.Pow(t, pinch) + 1.0f);
	}

	/// <summary>
	/// Triangle wave over 0–1: it rises from 0 at t = 0 to 1 at t = 0.5 and falls back to 0 at t =
	/// 1. For example, t = 0.25 gives 1 - |1 - 0.5| = 0.5.
	/// </summary>
	public static float PingPong01(float t)
	{
		return 1.0f - Mathf.Abs(1.0f - t * 2.0f);
	}

	/// <summary>
	/// Eases the triangle so it leaves 0 quickly and flattens near the peak at t = 0.5. With pinch
	/// 2, t = 0.25 gives Pinch01(0.5) = 0.75.
	/// </summary>
	public static float PingPongPinch01(float t, float pinch = 1.0f)
	{
		return Pinch01(PingPong01(t), pinch);
	}

	public static float PingPongSmooth01(float t)
	{
		return Smooth01(PingPong01(t));
	}
	
	/// <summary>
	/// A sine arch instead of a triangle: 0 at t = 0 and t = 1, and 1 at t = 0.5. The absolute
	/// value keeps it non-negative outside 0–1.
	/// </summary>
	public static float PingPongBounce01(float t)
	{
		return Mathf.Abs(Mathf.Sin(t * Mathf.PI));
	}

	/// <summary>
	/// Cubic ease-in-out. The input is remapped to -1..1, then the cube of its distance from the
	/// nearer end (picked by the sign) is shifted back into 0–1. Trace i = 0.25: i becomes -0.5,
	/// sign is -1, (0.5)^3 = 0.125, and (0.125 - 1 + 1) * 0.5 = 0.0625. Likewise i = 0.75 gives
	/// 0.9375. At i = 0.5, Mathf.Sign(0) is 1, which gives exactly 0.5. Inputs outside 0–1 are not
	/// clamped.
	/// </summary>
	public static float Smooth01(float i)
	{
		i *= 2.0f;
		i--;
		var sign = Mathf.Sign(i);
		return ((i - sign) * (i - sign) * (i - sign) + sign + 1.0f) * 0.5f;
	}

	/// <summary>
	/// Blends the linear and eased outputs: p = 0 returns i, p = 1 returns Smooth01(i), and p = 0.5
	/// averages the two.
	/// </summary>
	public static float Smooth01(float i, float p)
	{
		return i * (1.0f - p) + Smooth01(i) * p;
	}

	/// <summary>
	/// Eased parabola that overshoots. It starts near 0 at i = 0 and peaks above 1 where the
	/// squared term is zero (i ≈ 0.71, Smooth01(1.2) ≈ 1.032). It then settles near 1 at i = 1, via
	/// Smooth01(0.9975).
	/// </summary>
	public static float Spring01(float i)
	{
		var t = -i * 1.55f + 1.1f;
		return Smooth01(1.2f - t * t);
	}

	/// <summary>
	/// Counterpart that dips first. It is about 0 at i = 0, goes below zero near i ≈ 0.29
	/// (Smooth01(-0.2) = -0.032), and reaches about 1 at i = 1, where t² - 0.2 ≈ 1.001.
	/// </summary>
	public static float ReverseSpring01(float i)
	{
		var t = i * 1.55f - 0.454f;
		return Smooth01(t * t - 0.2f);
	}

	// Repeat just handles the all cases of mod
	public static double Repeat(double value, double length)
	{
		// Floor-based remainder that keeps the sign of length, unlike %. Repeat(-1, 3) = -1 - (-1
		// * 3) = 2, and Repeat(7.5, 3) = 1.5.
		return value - Math.Floor(value / length) * length;
	}
	
	/// <summary>
	/// Integer modulo that stays in 0..modulus-1 for a positive modulus. In C#, -1 % 3 is -1, so 3
	/// is added to give 2. A zero modulus throws DivideByZeroException.
	/// </summary>
	public static int Mod(int value, int modulus)
	{
		value %= modulus;
		if (value < 0) {
			value += modulus;
		}
		return value;
	}
	
	public static double Abs(double value)
	{
		return value < 0 ? -value : value;
	}

	#endregion

	#region Vector

	/// <summary>
	/// Falls linearly from outputScale at delta 0 to 0 once |delta| &gt;= range. For example, delta
	/// 0.25 with range 1 gives 0.75.
	/// </summary>
	public static float LinearProximity(float delta, float range = 1.0f, float outputScale = 1.0f)
	{
		return Mathf.Clamp01(1.0f - (delta < 0.0f ? -delta : delta) / range) * outputScale;
	}

	/// <summary>
	/// Like LinearProximity but keeps the sign of delta: 0.25 gives 0.75 and -0.25 gives -0.75. A
	/// delta of 0 takes the positive branch and gives outputScale.
	/// </summary>
	public static float PolarizedLinearProximity(float delta, float range = 1.0f, float outputScale = 1.0f)
	{
		return (delta < 0.0f ? Mathf.Clamp01(-(delta / range)) - 1.0f : 1.0f - Mathf.Clamp01(delta / range)) * outputScale;
	}

	/// <summary>
	/// Points along delta with length 1 - |delta| / range, clamped. For example, delta (3, 4) with
	/// range 10 gives (0.6, 0.8) * 0.5 = (0.3, 0.4). A zero delta normalizes to the zero vector, so
	/// the result is zero there.
	/// </summary>
	public static Vector2 PolarizedLinearProximity(Vector2 delta, float range = 1.0f, float outputScale = 1.0f)
	{
		return delta.normalized * Mathf.Clamp01(1.0f - delta.magnitude / range) * outputScale;
	}

	/// <summary>
	/// Takes the component-wise absolute value of the polarized vector, so both axes are
	/// non-negative whichever side delta lies on.
	/// </summary>
	public static Vector2 LinearProximity(Vector2 delta, float range = 1.0f, float outputScale = 1.0f)
	{
		var t = PolarizedLinearProximity(delta, range, outputScale);
		if(t.x < 0.0f)
		{
			t.x = - t.x;
		}
		if(t.y < 0.0f)
		{
			t.y = - t.y;
		}
		return t;
	}
	
	/// <summary>
	/// Clamps each axis independently into the box, which gives the nearest point inside it.
	/// </summary>
	public static Vector3 Vector3Clamp(Vector3 value, Bounds clamp)
	{
		value.x = Mathf.Clamp(value.x, clamp.min.x, clamp.max.x);
		value.y = Mathf.Clamp(value.y, clamp.min.y, clamp.max.y);
		value.z = Mathf.Clamp(value.z, clamp.min.z, clamp.max.z);
		return value;
	}

	#endregion

	#region Bezies

	/// <summary>
	/// Quadratic Bezier built from Bernstein weights. At t = 0.5 the weights are 0.25, 0.5 and
	/// 0.25, so the middle control point pulls hardest.
	/// </summary>
	public static Vector2 Bezier(Vector2 pt1, Vector2 pt2, Vector2 pt3, float t)
	{
		var w1 = (1.0f - t) * (1.0f - t);
		var w2 = 2.0f * t * (1.0f - t);
		var w3 = t * t;
		return pt1 * w1 + pt2 * w2 + pt3 * w3;
	}

	/// <summary>
	/// Builds the control point from the chord midpoint, stepping along half the chord rotated 90°
	/// counter-clockwise and scaled by swing. Trace pt1 (0, 0), pt3 (2, 0), swing 1: line is (1,
	/// 0), cross is (0, 1), pt2 is (1, 1), and t = 0.5 lands at (1, 0.5). A negative swing bends
	/// the arc the other way.
	/// </summary>
	public static Vector2 Swing(Vector2 pt1, Vector2 pt3, float swing, float t)
	{
		var line = (pt3 - pt1) / 2.0f;
		var cross = new Vector2(-line.y, line.x);
		var pt2 = pt1 + line + cross * swing;
		return Bezier(pt1, pt2, pt3, t);
	}

	/// <summary>
	/// Same arc in XY. The Vector3 arguments convert to Vector2 for Bezier, which drops z, so z is
	/// restored as a straight lerp between the two end depths.
	/// </summary>
	public static Vector3 SwingV3(Vector3 pt1, Vector3 pt3, float swing, float t)
	{
		var line = (Vector2)(pt3 - pt1) / 2.0f;
		var cross = new Vector2(-line.y, line.x);
		var pt2 = (Vector2)pt1 + line + cross * swing;
		var v = (Vector3)Bezier(pt1, pt2, pt3, t);
		v.z = Mathf.Lerp(pt1.z, pt3.z, t);
		return v;
	}

	#endregion

	#region Angles

	/// <summary>
	/// Angle in degrees of the vector's XY direction, measured from +Y with counter-clockwise
	/// positive. For example, (0, 1) gives 0, (-1, 0) gives 90 and (1, 0) gives -90. z is ignored.
	/// </summary>
	public static float ZAngle(this Vector3 target)
	{
		return Mathf.Atan2(-target.x, target.y) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Inverse of ZAngle: 90 gives (-1, 0, 0), so ZAngle(FromZAngle(a)) gives back a, up to float
	/// rounding, for angles strictly between -180 and 180.
	/// </summary>
	public static Vector3 FromZAngle(float angle)
	{
		angle *= Mathf.Deg2Rad;
		return new Vector3(-Mathf.Sin(angle), Mathf.Cos(angle), 0.0f);
	}

	#endregion

	#region Rect

	/// <summary>
	/// Pushes the UI rect centered at target out of the collider sprite's box, along whichever of
	/// the four sides needs the shortest move. The collider box takes its size from the first
	/// SpriteRenderer in the collider's children and is centered at the collider position minus
	/// parent.position divided by the scaler factor. The rect's size is source.sizeDelta divided by
	/// the same factor, or by 1 without a scaler. A null collider returns target untouched;
	/// otherwise z comes back as 0.
	/// </summary>
	public static Vector3 GetClosestPosition(Vector3 target, Transform parent, RectTransform source, GameObject collider, CanvasScaler scaler = null)
	{
		if(collider == null)
		{
			return target;
		}
		
		var bounds = new Bounds(collider.transform.position - parent.position / (scaler == null ? 1.0f : scaler.scaleFactor), collider.transform.GetComponentInChildren<SpriteRenderer>().bounds.size);
		// Bounds.Intersects is three-dimensional and the rect has no depth, so target must sit at
		// the collider's center depth for the overlap test to see it.
		target.z = bounds.center.z;
		var rect = new Bounds(target, source.sizeDelta / (scaler == null ? 1.0f : scaler.scaleFactor));
		
		if(bounds.Intersects(rect))
		{
			// Each value is how far the rect must move to clear that side. Trace: with collider x
			// 0..10 and rect x 8..12, right = 2 and left = 12, so the rect moves 2 to the right.
			// Ties are settled in the order right, left, down, up.
			var right = Mathf.Abs(bounds.max.x - rect.min.x);
			var left = Mathf.Abs(bounds.min.x - rect.max.x);
			var up = Mathf.Abs(bounds.max.y - rect.min.y);
			var down = Mathf.Abs(bounds.min.y - rect.max.y);
			var min = Mathf.Min(right, left, down, up);
			
			if(min == right)
			{
				target.x += right;
			}
			else if(min == left)
			{
				target.x -= left;
			}
			else if(min == down)
			{
				target.y -= down;
			}
			else
			{
				target.y += up;
			}
		}
		
		// The depth borrowed for the overlap test is reset, so callers always get a flat position.
		target.z = 0.0f;
		return target;
	}
	
	/// <summary>
	/// Same push as GetClosestPosition but limited to the x axis. It picks the smaller of the right
	/// and left moves, with right winning a tie.
	/// </summary>
	public static Vector3 GetClosestHorizontal(Vector3 target, Transform parent, RectTransform source, GameObject collider, CanvasScaler scaler = null)
	{
		if(collider == null)
		{
			return target;
		}
		
		var bounds = new Bounds(collider.transform.position - parent.position / (scaler == null ? 1.0f : scaler.scaleFactor), collider.transform.GetComponentInChildren<SpriteRenderer>().bounds.size);
		target.z = bounds.center.z;
		var rect = new Bounds(target, source.sizeDelta / (scaler == null ? 1.0f : scaler.scaleFactor));
		
		if(bounds.Intersects(rect))
		{
			var right = Mathf.Abs(bounds.max.x - rect.min.x);
			var left = Mathf.Abs(bounds.min.x - rect.max.x);
			var min = Mathf.Min(right, left);
			
			if(min == right)
			{
				target.x += right;
			}
			else
			{
				target.x -= left;
			}
		}
		
		target.z = 0.0f;
		return target;
	}
	
	/// <summary>
	/// Same push limited to the y axis, with down winning a tie against up.
	/// </summary>
	public static Vector3 GetClosestVertical(Vector3 target, Transform parent, RectTransform source, GameObject collider, CanvasScaler scaler = null)
	{
		if(collider == null)
		{
			return target;
		}

		var bounds = new Bounds(collider.transform.position - parent.position / (scaler == null ? 1.0f : scaler.scaleFactor), collider.transform.GetComponentInChildren<SpriteRenderer>().bounds.size);
		target.z = bounds.center.z;
		var rect = new Bounds(target, source.sizeDelta / (scaler == null ? 1.0f : scaler.scaleFactor));
		
		if(bounds.Intersects(rect))
		{
			var up = Mathf.Abs(bounds.max.y - rect.min.y);
			var down = Mathf.Abs(bounds.min.y - rect.max.y);
			var min = Mathf.Min(down, up);
			
			if(min == down)
			{
				target.y -= down;
			}
			else
			{
				target.y += up;
			}
		}
		
		target.z = 0.0f;
		return target;
	}
	
	/// <summary>
	/// Estimates the canvas scale from the scaler's settings. ConstantPixelSize returns
	/// scaleFactor, while ScaleWithScreenSize compares the screen to referenceResolution per axis.
	/// Trace screen 2000x1000 with reference 1000x1000: x = 2 and y = 1, and the screen is wider,
	/// so Expand returns 1, Shrink returns 2, and MatchWidthOrHeight at 0.5 returns the linear
	/// blend 1.5. ConstantPhysicalSize throws NotSupportedException, and any other mode value
	/// throws Exception.
	/// </summary>
	public static float GetOutputScale(CanvasScaler scaler)
	{
		switch(scaler.uiScaleMode)
		{
			case CanvasScaler.ScaleMode.ConstantPixelSize:
			{
				return scaler.scaleFactor;
			}
			case CanvasScaler.ScaleMode.ConstantPhysicalSize:
			{
				throw new NotSupportedException();
			}
			case CanvasScaler.ScaleMode.ScaleWithScreenSize:
			{
				// Screen sizes are ints but referenceResolution is a float Vector2, so these
				// divisions are floating-point.
				var x = Screen.width / scaler.referenceResolution.x;
				var y = Screen.height / scaler.referenceResolution.y;
				var wider = ((float)Screen.width / Screen.height) >= (scaler.referenceResolution.x / scaler.referenceResolution.y);
				
				switch(scaler.screenMatchMode)
				{
					case CanvasScaler.ScreenMatchMode.Expand:
						return wider ? y : x;
					case CanvasScaler.ScreenMatchMode.Shrink:
						return wider ? x : y;
					case CanvasScaler.ScreenMatchMode.MatchWidthOrHeight:
						return x * (1.0f - scaler.matchWidthOrHeight) + y * scaler.matchWidthOrHeight;
				}
				
				throw new Exception();
			}
		}
		
		throw new Exception();
	}
	
	/// <summary>
	/// Uses the same matching as GetOutputScale, but the screen is the orthographic camera's view
	/// in world units and the reference is rect. Here x is view width over rect width and y is view
	/// height over rect height. Only ScaleWithScreenSize is handled; the other modes throw. Trace
	/// orthographicSize 5, aspect 2, rect 10x10: the view is 20x10, x = 2 and y = 1, the camera is
	/// wider, so Expand returns 1.
	/// </summary>
	public static float GetOutputScaleForRect(CanvasScaler scaler, Camera camera, Rect rect)
	{
		switch(scaler.uiScaleMode)
		{
			case CanvasScaler.ScaleMode.ConstantPixelSize:
			{
				throw new NotSupportedException();
			}
			case CanvasScaler.ScaleMode.ConstantPhysicalSize:
			{
				throw new NotSupportedException();
			}
			case CanvasScaler.ScaleMode.ScaleWithScreenSize:
			{
				var x = camera.orthographicSize * camera.aspect * 2.0f / rect.size.x;
				var y = camera.orthographicSize * 2.0f / rect.size.y;
				var wider = camera.aspect >= (rect.size.x / rect.size.y);
				
				switch(scaler.screenMatchMode)
				{
					case CanvasScaler.ScreenMatchMode.Expand:
						return wider ? y : x;
					case CanvasScaler.ScreenMatchMode.Shrink:
						return wider ? x : y;
					case CanvasScaler.ScreenMatchMode.MatchWidthOrHeight:
						return x * (1.0f - scaler.matchWidthOrHeight) + y * scaler.matchWidthOrHeight;
				}
				
				throw new Exception();
			}
		}
		
		throw new Exception();
	}
	
	/// <summary>
	/// Offset left over after fitting rect inside the orthographic view. If rect's aspect is at
	/// least the camera's, rect fills the width and the spare height, scaled by anchor.y, goes into
	/// y; otherwise the spare width, scaled by anchor.x, goes into x. Trace orthographicSize 5,
	/// aspect 1.5, rect 200x100: the view is 15x10 and rect aspect is 2, so it is wider. The fitted
	/// height is 7.5 and the spare is 2.5, so anchor.y 0.5 gives (0, 1.25).
	/// </summary>
	public static Vector2 GetRectCornerToOffset(float canvasScale, Vector2 anchor, Camera camera, Rect rect)
	{
		var aspectScreen = rect.size.x / rect.size.y;
		var wider = aspectScreen >= camera.aspect;
		var orthoScreen = (camera.orthographicSize * 2.0f);
		var widthScreen = orthoScreen * camera.aspect;
		var offset = Vector2.zero;
	
		if(wider)
		{
			offset.y = (orthoScreen - widthScreen / aspectScreen) * anchor.y;
		}
		else
		{
			offset.x = (widthScreen - orthoScreen * aspectScreen) * anchor.x;
		}
		
		return offset;
	}
	
	#endregion

	#region Object

	/// <summary>
	/// Walks up from the object's parent, not the object itself, and returns the nearest ancestor
	/// holding a Canvas. It returns null when none does or when obj has no parent.
	/// </summary>
	public static Canvas GetCanvasForObject(GameObject obj)
	{
		Canvas canvas = null;
		
		var ancestor = obj.transform.parent;
		
		if(ancestor != null)
		{
			canvas = ancestor.GetComponent<Canvas>();
			
			while(canvas == null && ancestor != null)
			{
				ancestor = ancestor.parent;
				
				if(ancestor != null)
				{
					canvas = ancestor.GetComponent<Canvas>();
				}
			}
		}
		
		return canvas;
	}

	/// <summary>
	/// Same upward search as GetCanvasForObject, but for the nearest ancestor with a CanvasScaler.
	/// </summary>
	public static CanvasScaler GetCanvasScalerForObject(GameObject obj)
	{
		CanvasScaler scaler = null;
		
		var ancestor = obj.transform.parent;
		
		if(ancestor != null)
		{
			scaler = ancestor.GetComponent<CanvasScaler>();
			
			while(scaler == null && ancestor != null)
			{
				ancestor = ancestor.parent;
				
				if(ancestor != null)
				{
					scaler = ancestor.GetComponent<CanvasScaler>();
				}
			}
		}
		
		return scaler;
	}

	/// <summary>
	/// Picks the first camera in Camera.allCameras whose culling mask includes the object's layer.
	/// That list holds only enabled cameras, and its order decides which one wins. Otherwise it
	/// logs and falls back to Camera.main, which is null when no camera is tagged MainCamera.
	/// </summary>
	public static Camera GetCameraForObject(GameObject obj)
	{
		Camera camera = null;
		
		var layer = 1 << obj.layer;
		var cameras = Camera.allCameras;
		
		for(var i = 0; i < cameras.Length; i++)
		{
			if((cameras[i].cullingMask & layer) != 0)
			{
				camera = cameras[i];
				break;
			}
		}
		
		if(camera == null)
		{
			DebugTool.Log("<color=yellow>Assuming main camera...</color>");
			camera = Camera.main;
		}
		
		return camera;
	}

	/// <summary>
	/// A camera qualifies when it renders layer and does not render notLayer. notLayer defaults to
	/// 0, so by default any camera that also renders layer 0 is skipped.
	/// </summary>
	public static Camera GetCameraForLayer(int layer, int notLayer = 0)
	{
		Camera camera = null;
		
		var inLayer = 1 << layer;
		var outLayer = 1 << notLayer;
		var cameras = Camera.allCameras;
		
		for(var i = 0; i < cameras.Length; i++)
		{
			if((cameras[i].cullingMask & inLayer) != 0 &&
			   (cameras[i].cullingMask & outLayer) == 0)
			{
				camera = cameras[i];
				break;
			}
		}
		
		if(camera == null)
		{
			DebugTool.Log("<color=yellow>Assuming main camera...</color>");
			camera = Camera.main;
		}
		
		return camera;
	}

	/// <summary>
	/// Name-based variant. Here an empty notLayer leaves outLayer at 0, so no camera is excluded,
	/// unlike the int overload, whose default excludes layer 0.
	/// </summary>
	public static Camera GetCameraForLayer(string layer, string notLayer = "")
	{
		Camera camera = null;
		
		var inLayer = 1 << LayerMask.NameToLayer(layer);
		var outLayer = 0;
		
		if(!string.IsNullOrEmpty(notLayer))
		{
			outLayer = 1 << LayerMask.NameToLayer(notLayer);
		}

		var cameras = Camera.allCameras;
		
		for(var i = 0; i < cameras.Length; i++)
		{
			if((cameras[i].cullingMask & inLayer) != 0 &&
			   (cameras[i].cullingMask & outLayer) == 0)
			{
				camera = cameras[i];
				break;
			}
		}
		
		if(camera == null)
		{
			DebugTool.Log("<color=yellow>Assuming main camera...</color>");
			camera = Camera.main;
		}
		
		return camera;
	}

	/// <summary>
	/// Maps a world point from one camera to another through viewport space. The point keeps its
	/// fractional screen position, and the viewport z (distance from the source camera) is reused
	/// as the distance in front of the destination camera.
	/// </summary>
	public static Vector3 ConvertFromCameraToCamera(Vector3 worldPosition, string sourceLayer, string destinationLayer, string sourceNotLayer = "", string destinationNotLayer = "")
	{
		var source = GetCameraForLayer(sourceLayer, sourceNotLayer);
		var destination = GetCameraForLayer(destinationLayer, destinationNotLayer);
		var viewportPosition = source.WorldToViewportPoint(worldPosition);
		return destination.ViewportToWorldPoint(viewportPosition);
	}
	
	public static Vector3 ConvertFromCameraToCamera(Vector3 worldPosition, int sourceLayer, int destinationLayer, int sourceNotLayer = 0, int destinationNotLayer = 0)
	{
		var source = GetCameraForLayer(sourceLayer, sourceNotLayer);
		var destination = GetCameraForLayer(destinationLayer, destinationNotLayer);
		var viewportPosition = source.WorldToViewportPoint(worldPosition);
		return destination.ViewportToWorldPoint(viewportPosition);
	}

	/// <summary>
	/// Resolves the layer name on every node and applies it depth-first to the whole subtree.
	/// Children are visited last to first, which does not change the result.
	/// </summary>
	public static void SetLayerRecursively(this GameObject gameObject, string layer)
	{
		gameObject.layer = LayerMask.NameToLayer(layer);
		for(var i = gameObject.transform.childCount - 1; i >= 0; i--)
		{
			SetLayerRecursively(gameObject.transform.GetChild(i).gameObject, layer);
		}
	}
	
	public static void SetLayerRecursively(this GameObject gameObject, int layer)
	{
		gameObject.layer = layer;
		for(var i = gameObject.transform.childCount - 1; i >= 0; i--)
		{
			SetLayerRecursively(gameObject.transform.GetChild(i).gameObject, layer);
		}
	}
	
	#endregion

	#region Misc

	/// <summary>
	/// "#,#" groups thousands with commas in the invariant culture, so 1234567 gives "1,234,567"
	/// and -1234 gives "-1,234". It prints nothing for 0, hence the early return.
	/// </summary>
	public static string NumberFormat(int number)
	{
		if (number == 0)
		{
			return "0";
		}
		return number.ToString("#,#", 
		                     System.Globalization.CultureInfo.InvariantCulture);
	}

	public static string NumberFormat(float number)
	{
		// "#,#" would print an empty string for anything that rounds to zero, such as 0.3.
		if (number > -0.5f && number < 0.5f)
		{
			return "0";
		}
		// Rounds to a whole number while formatting, so 1234.6 gives "1,235".
		return number.ToString("#,#", 
		                     System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Pads both parts to at least two digits and hands them to the "Timer_Minutes" entry as [0] =
	/// seconds and [1] = minutes. Trace 125: 2 minutes and 5 seconds left, so "05" and "02".
	/// Negative input is treated as 0. Minutes are not wrapped into hours, so 6000 gives "100"
	/// minutes.
	/// </summary>
	public static string SecondsToMinutesString(int seconds)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}
		int totalLeft = seconds;
		int numMinutes = totalLeft / 60;
		
		string minutesString = "00";
		string secondsString = "00";
		
		totalLeft -= (numMinutes * 60);
		
		// Set the display for the minutes
		if (numMinutes < 10)
		{
			minutesString = "0" + numMinutes.ToString();
		}
		else 
		{
			minutesString = numMinutes.ToString();
		}
		
		// Set the display for the seconds left
		if (totalLeft < 10)
		{
			secondsString = "0" + totalLeft.ToString();
		}
		else 
		{
			secondsString = totalLeft.ToString();
		}
		
		return "Timer_Minutes".Localize(secondsString, minutesString);
	}

	/// <summary>
	/// Splits seconds into days, hours, minutes and seconds, then picks the template for the
	/// coarsest non-zero unit. Placeholders run smallest first, so [0] is always seconds. Trace
	/// 90061: s = 1, m = 1501 % 60 = 1, h = 25 % 24 = 1 and d = 1, which gives "Timer_Days" with
	/// "01", "01", "01", "1". Below an hour, only unpadded minutes and padded seconds go to
	/// "Timer_Minutes".
	/// </summary>
	public static string SecondsToString(int seconds)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}

		// Strip seconds
		var s = seconds % 60;

		// Strip minutes
		var m = Mathf.FloorToInt(seconds / 60f) % 60;
		
		// Strip hours
		var h = Mathf.FloorToInt(seconds / 3600f) % 24;
		
		// Strip days
		var d = Mathf.FloorToInt(seconds / 86400f);

		var ds = string.Empty;
		var hs = string.Empty;
		var ms = string.Empty;
		var ss = string.Empty;


		if(d > 0)
		{
			// 1 Day
			ds = d.ToString();

			// 1 Hour
			hs = h.ToString("D2");
			
			// 2 Minutes
			ms = m.ToString("D2");
			
			// 3 Seconds
			ss = s.ToString("D2");

			return "Timer_Days".Localize(ss, ms, hs, ds);
		}
		if(h > 0)
		{
			// 1 Hour
			hs = h.ToString();
			
			// 2 Minutes
			ms = m.ToString("D2");
			
			// 3 Seconds
			ss = s.ToString("D2");
			
			return "Timer_Hours".Localize(ss, ms, hs);
		}
		else
		{
			ms = m.ToString();
			
			ss = s.ToString("D2");
			
			return "Timer_Minutes".Localize(ss, ms);
		}
	}

	/// <summary>
	/// Joins the items with the separator and adds no trailing one, so ["a", "b", "c"] gives
	/// "a,b,c". Null or empty gives an empty string, and a single item gives that item.
	/// </summary>
	public static string ArrayToStringList(this System.Collections.Generic.List<string> list, string seperator = ",")
	{
		if(list == null || 
		   list.Count == 0)
		{
			return string.Empty;
		}

		var result = list[0];

		for(var i = 1; i < list.Count; i++)
		{
			result += seperator + list[i];
		}

		return result;
	}

	/// <summary>
	/// Peels whole units off the totals. For 93784.5 seconds: days = 1, hours = 26 - 24 = 2,
	/// minutes = 1563 - 1440 - 120 = 3 and seconds = 4.5. The int casts truncate toward zero, so a
	/// negative span gives components that are zero or negative.
	/// </summary>
	public static void TimeSpanConvert(TimeSpan timespan, out int days, out int hours, out int minutes, out float seconds)
	{
		days = (int)timespan.TotalDays;
		hours = (int)timespan.TotalHours - days * 24;
		minutes = (int)timespan.TotalMinutes - days * 24 * 60 - hours * 60;
		seconds = (float)timespan.TotalSeconds - days * 86400f - hours * 3600f - minutes * 60f;
	}

	/// <summary>
	/// Alpha is dropped, and each channel goes through ToByte, so Color(1, 0.5, 0) gives "#FF7F00".
	/// </summary>
	public static string ToRGBHex(Color c)
	{
		return string.Format("#{0:X2}{1:X2}{2:X2}", ToByte(c.r), ToByte(c.g), ToByte(c.b));
	}

	/// <summary>
	/// Clamps to 0–1 and then truncates, so 0.5 * 255 = 127.5 becomes 127. Only inputs of 1 or more
	/// reach 255.
	/// </summary>
	public static byte ToByte(float f)
	{
		f = Mathf.Clamp01(f);
		return (byte)(f * 255);
	}

	#endregion
	
	#region FileIO

	/// <summary>
	/// Deletes the folder and everything in it. A false result means nothing was there.
	/// </summary>
	public static bool DestroyDirectory(string path)
	{
		if(!System.IO.Directory.Exists(path))
		{
			return false;
		}

		System.IO.Directory.Delete(path, true);
		
		return true;
	}

	/// <summary>
	/// Mirrors source into destination. Destination is wiped and recreated first, then subfolders
	/// are copied by recursion and files by File.Copy, which does not overwrite but always meets an
	/// empty folder. It returns false, changing nothing, when source is missing.
	/// </summary>
	public static bool CopyDirectoryContents(string source, string destination)
	{
		if(!System.IO.Directory.Exists(source))
		{
			return false;
		}
		
		DestroyDirectory(destination);

		if(!System.IO.Directory.Exists(destination))
		{
			System.IO.Directory.CreateDirectory(destination);
		}

		var directories = System.IO.Directory.GetDirectories(source);
		var files = System.IO.Directory.GetFiles(source);
		
		if(directories != null)
		{
			System.IO.DirectoryInfo info = null;
			
			for(var i = 0; i < directories.Length; i++)
			{
				info = new System.IO.DirectoryInfo(directories[i]);
				CopyDirectoryContents(directories[i], destination + System.IO.Path.DirectorySeparatorChar + info.Name);
			}
		}

		if(files != null)
		{
			System.IO.FileInfo info = null;
			
			for(var i = 0; i < files.Length; i++)
			{
				info = new System.IO.FileInfo(files[i]);
				System.IO.File.Copy(files[i], destination + System.IO.Path.DirectorySeparatorChar + info.Name);
			}
		}

		return true;
	}

	/// <summary>
	/// Renames every "*.from" file under path, in all subfolders, to the same base name with ".to".
	/// With from "png" and to "jpg", "photo.png" keeps its first 9 - 3 - 1 = 5 characters and
	/// becomes "photo.jpg". from and to are given without the dot.
	/// </summary>
	public static void BatchChangeFileType(string path, string from, string to)
	{
		if(!System.IO.Directory.Exists(path))
		{
			return;
		}

		var files = System.IO.Directory.GetFiles(path, "*." + from, System.IO.SearchOption.AllDirectories);
		
		if(files != null)
		{
			System.IO.FileInfo file;
			
			for(var i = 0; i < files.Length; i++)
			{
				file = new System.IO.FileInfo(files[i]);
				System.IO.File.Move(files[i], file.Directory.FullName + System.IO.Path.DirectorySeparatorChar + file.Name.Substring(0, file.Name.Length - from.Length - 1) + "." + to);
			}
		}
	}

	/// <summary>
	/// Creates each missing level in turn, joined with the platform separator. For example, "a/b/c"
	/// creates "a", then "a/b", then "a/b/c".
	/// </summary>
	public static void EnsureDirectory(string path)
	{
		if(System.IO.Directory.Exists(path))
		{
			return;
		}
		
		var directories = path.Split(System.IO.Path.DirectorySeparatorChar);
		var current = string.Empty;

		for(var i = 0; i < directories.Length; i++)
		{
			// A leading separator leaves an empty first entry; it stands for the root, so only the
			// separator is added.
			current += directories[i];

			if(!string.IsNullOrEmpty(current))
			{
				if(!System.IO.Directory.Exists(current))
				{
					System.IO.Directory.CreateDirectory(current);
				}

				current += System.IO.Path.DirectorySeparatorChar;
			}
			else
			{
				current += System.IO.Path.DirectorySeparatorChar;
			}
		}
	}

	#endregion
	
	#region Number
	
	/// <summary>
	/// Reversing the digits makes each array index equal the place value, so digits[k] is looked up
	/// in numerals[k]. Trace 1994: reversed it is "4991", read from index 3 down as M, CM, XC, IV,
	/// giving "MCMXCIV". Zero gives an empty string, since each table starts with "".
	/// </summary>
	public static string IntToRomanNumerals(int number)
	{
		var numerals = new [] { 
			new [] { "", "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX" },  // Ones
			new [] { "", "X", "XX", "XXX", "XL", "L", "LX", "LXX", "LXXX", "XC" },  // Tens
			new [] { "", "C", "CC", "CCC", "CD", "D", "DC", "DCC", "DCCC", "CM" },  // Hundreds
			new [] { "", "M", "MM", "MMM" },                                        // Thousands
		};
		
		var digits = number.ToString().ToCharArray();
		Array.Reverse(digits);
		var max = digits.Length;
		var result = string.Empty;
		
		while(max-- > 0)
		{
			result += numerals[max][int.Parse(digits[max].ToString())];
		}
		
		return result;
	}
	
	#endregion
	
	#region Offensive
	
	/// <summary>
	/// Lower-cases the name and strips its spaces, and a second copy collapses runs of the same
	/// letter. So "Heeello World" is checked as both "heeelloworld" and "heloworld". Each list
	/// entry is searched as a plain substring in both forms, and the first hit is logged as an
	/// error and returns true.
	/// </summary>
	public static bool PossiblyContainsBadWords(string name)
    {
		//Tempted to remove profanity checking from the game completely
		//simply by returning false at all times here.. there are 
		//way too many false positives

		if(string.IsNullOrEmpty(name))
		{
			return false;
		}

		name = name.ToLower().Replace(" ", string.Empty);
		
		var collated = string.Empty;
		// (char)0 differs from any character in the name, so the first character is always kept.
		var last = (char)0;
		
		for(var i = 0; i < name.Length; i++)
		{
			if(name[i] != last)
			{
				collated += name[i];
				last = name[i];
			}
		}

		var cuss = new []
		{
			"$hit",
			"a$$",
			"4r5e",
			"5h1t",
			"5hit",
			"a55",
			"asses",
			"ass",
			"fag",
			"anal",
            "anus",
			"fuck",
			"fukk",
			"ashole",
			"whore",
			"b!tch",
			"bitch",
			"blowjob",
			"balbag",
			"balsack",
			"bastard",
			"beastial",
			"bestial",
			"biatch",
			"blowjob",
			"bollock",
			"bollok",
			"boner",
			"boob",
			"breasts",
			"butt",
			"cock",
			"c0ck",
			"sucker",
			"cawk",
			"cl1t",
			"clit",
			"cunt",
			"cumshot",
			"dick",
			"d1ck",
			"dildo",
			"d1ld0",
			"dild0",
			"ejaculat",
			"ejakulat",
			"faggot",
			"felching",
			"fellatio",
			"fellate",
			"fook",
			"gangbang",
			"goddamn",
			"god",
			"goatse",
			"gaysex",
            "hotsex",
			"jerkof",
			"jackof",
			"jiz",
			"kock",
			"labia",
			"masterbat",
			"niga",
			"niger",
			"n1g4",
			"n1ger",
			"n1ga",
			"nig4",
			"orgasm",
			"penis",
			"p0rn",
			"pornos",
			"pusy",
			"pussy",
			"pussi",
			"screwing",
			"scrotom",
			"shit",
			"sh!t",
			"sh1t",
			"shat",
			"shet",
			"semen",
			"slut",
			"skank",
			"smut",
			"snatch",
			"turd",
			"tits",
			"tities",
			"t1ts",
			"t1t1es",
			"vagina",
			"viagra",
			"vag1na",
			"v4gina",
			"v4g1na",
			"vag1n4",
			"v4gin4",
			"whore",
			"xxx",
			"xrated",
			"wanker"
		};

        for (var i = 0; i < cuss.Length; i++)
        {
            if (name.Contains(cuss[i]) || collated.Contains(cuss[i]))
            {
                DebugTool.LogError(string.Format("Found swear \"{0}\"", cuss[i]));
                return true;
            }
        }

		return false;
    }
	
	#endregion
	
	#region Debug
	
	/// <summary>
	/// Builds the slash-separated path from transform up to, but not including, parent; with a null
	/// parent it runs to the root. For A/B/C, GetHierachy(C, A) gives "B/C" and GetHierachy(C)
	/// gives "A/B/C". If transform is parent, only its name comes back.
	/// </summary>
	public static string GetHierachy(Transform transform, Transform parent = null)
	{
		var hierachy = transform.name;
		if(transform == parent)
		{	
			return hierachy;
		}

		transform = transform.parent;
		while(transform != null && transform != parent)
		{
			hierachy = transform.name + "/" + hierachy;
			transform = transform.parent;
		}

		return hierachy;
	}
	
	#endregion
}
