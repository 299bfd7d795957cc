// Stand-in for the I2 Localization package: the component that shows a term in the current
// language in the text beside it, with each "{[name]}" replaced by the value of that parameter
// given by a parameters manager beside it.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public string Term;

		public void OnLocalize(bool Force = false)
		{
			Text target = GetComponent<Text>();
			string text = ScriptLocalization.Get(Term);
			if (target == null || text == null)
			{
				return;
			}
			ILocalizationParamsManager parameters = GetComponent<ILocalizationParamsManager>();
			int start = parameters != null ? text.IndexOf("{[") : -1;
			while (start >= 0 && text.IndexOf("]}", start) > start)
			{
				int end = text.IndexOf("]}", start);
				string value = parameters.GetParameterValue(text.Substring(start + 2, end - start - 2)) ?? string.Empty;
				text = text.Substring(0, start) + value + text.Substring(end + 2);
				start = text.IndexOf("{[", start + value.Length);
			}
			target.text = text;
		}
	}
}
