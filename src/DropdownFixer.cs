using UnityEngine;
using UnityEngine.EventSystems;

//Dropdown template must be accessed as any other root level object or it gets transformed when it shouldn't
public class DropdownFixer : MonoBehaviour, IPointerClickHandler {

    public void OnPointerClick (PointerEventData eventData) {
        // The first canvas found, which may be on this object itself, goes under the scene root.
        Canvas can = transform.GetComponentInChildren<Canvas>();
        if (can != null) {
            can.transform.SetParent(transform.root);
        }
    }
}
