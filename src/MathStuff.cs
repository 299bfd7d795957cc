/*
 * Static helpers for easing a value and for moving a UI rectangle out of a sprite's area. Pinch01
 * shapes a 0 to 1 value. The GetClosest methods build one box for the collider, measured from the
 * parent and divided by the canvas scale factor, and one box for the rectangle at target. They
 * then push target out along the axis with the least overlap, and z is reset to 0 on return.
 */
using UnityEngine;
using UnityEngine.UI;

public static class MathStuff
{
    /// <summary>
    /// Returns 1 - (1 - t)^pinch clamped to 0..1, so pinch 1 leaves t as it is and larger values
    /// rise fast then flatten; for example t 0.5 with pinch 2 gives 1 - 0.25 = 0.75.
    /// </summary>
    public static float Pinch01(float t, float pinch = 1)
    {
        return Mathf.Clamp01(-Mathf.Pow(1 - t, pinch) + 1);
    }
    
    public static Vector3 Vector3Clamp(Vector3 value, Bounds clamp)
    {
        // Each axis is clamped on its own to the box's min and max, so a point outside is moved to
        // the nearest face or corner.
        value.x = Mathf.Clamp(value.x, clamp.min.x, clamp.max.x);
        value.y = Mathf.Clamp(value.y, clamp.min.y, clamp.max.y);
        value.z = Mathf.Clamp(value.z, clamp.min.z, clamp.max.z);
        return value;
    }

    /// <summary>
    /// Get the closest position away from the collider without intersecting
    /// </summary>
    public static Vector3 GetClosestPosition(Vector3 target, Transform parent, RectTransform source, GameObject collider, CanvasScaler scaler = null)
    {
        if(collider == null)
            return target;
        // The box centre is the collider's offset from parent scaled down by the canvas factor,
        // while its size is the first child SpriteRenderer's world bounds size, not scaled.
        Bounds a = new Bounds((collider.transform.position - parent.position) / (scaler == null ? 1 : scaler.scaleFactor), collider.transform.GetComponentInChildren<SpriteRenderer>().bounds.size);
        // The rectangle box has zero depth, so target takes the collider's z to make the overlap
        // test depend on x and y only.
        target.z = a.center.z;
        Bounds b = new Bounds(target, source.sizeDelta / (scaler == null ? 1 : scaler.scaleFactor));
        if (a.Intersects(b))
        {
            // Each value is how far target must move for the rectangle to just touch that side;
            // with the collider spanning x -1..1 and the rectangle 0..1, moving right needs 1 and
            // moving left needs 2.
            float posX = Mathf.Abs(a.max.x - b.min.x);
            float negX = Mathf.Abs(a.min.x - b.max.x);
            float posY = Mathf.Abs(a.max.y - b.min.y);
            float negY = Mathf.Abs(a.min.y - b.max.y);
            float m = Mathf.Min(new float[] { posX, negX, negY, posY });
            // On a tie the order is right, left, down, then up.
            if (m == posX)
                target.x += posX;
            else if (m == negX)
                target.x -= negX;
            else if (m == negY)
                target.y -= negY;
            else
                target.y += posY;
        }

        target.z = 0;
        return target;
    }

    public static Vector3 GetClosestHorizontal(Vector3 target, Transform parent, RectTransform source, GameObject collider, CanvasScaler scaler = null)
    {
        if(collider == null)
            return target;
        Bounds a = new Bounds((collider.transform.position - parent.position) / (scaler == null ? 1 : scaler.scaleFactor), collider.transform.GetComponentInChildren<SpriteRenderer>().bounds.size);
        target.z = a.center.z;
        Bounds b = new Bounds(target, source.sizeDelta / (scaler == null ? 1 : scaler.scaleFactor));
        if (a.Intersects(b))
        {
            float posX = Mathf.Abs(a.max.x - b.min.x);
            float negX = Mathf.Abs(a.min.x - b.max.x);
            // A tie moves target right.
            float m = Mathf.Min(posX, negX);
            if (m == posX)
                target.x += posX;
            else
                target.x -= negX;
        }

        target.z = 0;
        return target;
    }

    public static Vector3 GetClosestHorizontal(Vector3 target, Transform parent, RectTransform source, Bounds bound, CanvasScaler scaler = null)
    {
        // The bound is taken as given, with no parent offset or scale applied, so it must already
        // be in target's space.
        target.z = bound.center.z;
        Bounds b = new Bounds(target, source.sizeDelta / (scaler == null ? 1 : scaler.scaleFactor));
        if (bound.Intersects(b))
        {
            float posX = Mathf.Abs(bound.max.x - b.min.x);
            float negX = Mathf.Abs(bound.min.x - b.max.x);
            float m = Mathf.Min(posX, negX);
            if (m == posX)
                target.x += posX;
            else
                target.x -= negX;
        }

        target.z = 0;
        return target;
    }

    public static Vector3 GetClosestVertical(Vector3 target, Transform parent, RectTransform source, GameObject collider, CanvasScaler scaler = null)
    {
        if(collider == null)
            return target;
        Bounds a = new Bounds((collider.transform.position - parent.position) / (scaler == null ? 1 : scaler.scaleFactor), collider.transform.GetComponentInChildren<SpriteRenderer>().bounds.size);
        target.z = a.center.z;
        Bounds b = new Bounds(target, source.sizeDelta / (scaler == null ? 1 : scaler.scaleFactor));
        if (a.Intersects(b))
        {
            float posY = Mathf.Abs(a.max.y - b.min.y);
            float negY = Mathf.Abs(a.min.y - b.max.y);
            float m = Mathf.Min(negY, posY);
            // A tie moves target down.
            if(m == negY)
                target.y -= negY;
            else
                target.y += posY;
        }

        target.z = 0;
        return target;
    }
}
