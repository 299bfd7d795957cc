/*
 * Lets one string set the sorting orders of child SpriteRenderers, looked up by their hierarchy
 * path under this object; the lookup is rebuilt on each enable.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatorSortOrder : MonoBehaviour
{
	[SerializeField]
	TinyDictionary.StringSpriteRenderer spriteRenderers = new TinyDictionary.StringSpriteRenderer ();

	void OnEnable ()
	{
		spriteRenderers.Clear ();
		
		SpriteRenderer [] spriteRendererList = transform.GetComponentsInChildren<SpriteRenderer> ();
		
		for (int i = 0; i < spriteRendererList.Length; i++) {
			spriteRenderers.Add (Utils.GetHierachy (spriteRendererList [i].transform, transform), spriteRendererList [i]);
		}
	}

	public void ChangeLayer (string value)
	{
		// The format is key:order pairs separated by ';'. A malformed pair or an unknown key stops
		// the loop, and a non-numeric order becomes 0.
		string [] datas = value.Split (new char [] { ';' });

		for (int i = 0; i < datas.Length; i++) {
			string [] data = datas [i].Split (new char [] { ':' });
			
			if (data.Length != 2)
				return;
			
			string key = data [0];
			int sortOrder = 0;
			
			int.TryParse (data [1], out sortOrder);
			
			if (!spriteRenderers.ContainsKey (key))
				return;
			
			spriteRenderers [key].sortingOrder = sortOrder;	
		}
	}	
}
