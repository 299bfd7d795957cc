// Stand-in for the I2 Localization package: ScriptLocalization, the one-call way the game's
// Utils.Localize / TryLocalize / CanLocalize look a term up by key.

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		/// <summary>
		/// Text of the term in the current language; null when the term is not in the table (or
		/// Term is null), and "" when the term is there but its cell for that language is empty.
		/// </summary>
		public static string Get(string Term)
		{
			return LocalizationManager.GetTranslation(Term);
		}
	}
}
