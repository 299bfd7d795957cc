/*
 * On enable, stretches this canvas rect between the serialized Min and Max anchors and insets its
 * edges by the padding.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(RectTransform))]
public class CanvasAnchorFix : MonoBehaviour
{
    #region Values
    [SerializeField] private RectOffset padding;
    [SerializeField] private Vector2 Min = Vector2.zero;
    [SerializeField] private Vector2 Max = Vector2.one;
    #endregion
    
    void OnEnable()
    {
        RectTransform me = GetComponent<RectTransform>();

        me.anchorMin = Min;
        me.anchorMax = Max;

        // Right and top are negated so that positive padding moves those edges inward.
        me.offsetMax = new Vector2(-padding.right, -padding.top);
        me.offsetMin = new Vector2(padding.left, padding.bottom);
    }
}
