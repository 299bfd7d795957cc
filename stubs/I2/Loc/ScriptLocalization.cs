// Stand-in for the I2 Localization package: looking a term up by its key.
namespace I2.Loc
{
	public static class ScriptLocalization
	{
		/// <summary>
		/// The term's text in the current language; null when the table does not hold the term.
		/// </summary>
		public static string Get(string Term)
		{
			return LocalizationManager.GetTranslation(Term);
		}
	}
}
