// Stand-in for the Swrve SDK: SwrveComponent, the SDK's scene component. The game only looks it
// up by type (GlobalCreator) and creates it from a prefab, so it has no members of its own. Like
// the SDK's, it is in the global namespace.

using UnityEngine;

public class SwrveComponent : MonoBehaviour
{
}
