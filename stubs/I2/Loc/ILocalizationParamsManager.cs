// Stand-in for the I2 Localization package: a source of named parameters for localized texts.
namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
		string GetParameterValue(string Param);
	}
}
