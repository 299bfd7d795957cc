// Stand-in for the I2 Localization package: the interface of a source of named parameters for
// localized texts. The game's own LocalizationParamsManager (src/I2/Loc/Localization.TermsPopup.cs)
// implements it; its SetParameterValue and OnLocalize are that class's own members.

namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
		/// <summary>
		/// Value of the named parameter, or null when there is none.
		/// </summary>
		string GetParameterValue(string Param);
	}
}
