/// <summary>
/// An entry of a listed save container, which knows its position in the list.
/// </summary>
public interface ISaveObjectListObject
{
	int index { get; }

	void SetIndex(int index);
}
