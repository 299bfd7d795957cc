// Stand-in for the I2 Localization package: the Localize component, which shows one term in the
// current language. Without the engine's text components to write to, the result is kept in
// TranslatedText. Parameters are not substituted.

using UnityEngine;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		/// <summary>
		/// Key of the term this component shows.
		/// </summary>
		public string Term;

		/// <summary>
		/// Result of the last localization: the term's text, or null when the term is missing.
		/// </summary>
		public string TranslatedText { get; private set; }

		/// <summary>
		/// Language of the last localization; null before the first one.
		/// </summary>
		public string LastLocalizedLanguage { get; private set; }

		/// <summary>
		/// Looks the term up again. Without Force this is skipped when the language has not changed
		/// since the last call.
		/// </summary>
		public void OnLocalize(bool Force = false)
		{
			string language = LocalizationManager.CurrentLanguage;
			if (!Force && LastLocalizedLanguage != null && LastLocalizedLanguage == language)
				return;

			TranslatedText = string.IsNullOrEmpty(Term) ? null : ScriptLocalization.Get(Term);
			LastLocalizedLanguage = language;
		}
	}
}
