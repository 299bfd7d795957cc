/// <summary>
/// Something the back key can close; BackButtonController sends the key to the latest registered.
/// </summary>
public interface IBackButtonHandler
{
	void DoBackAction();
}
