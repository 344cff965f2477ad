/// <summary>
/// A contract for an asset that has one parameterless Refresh method.
/// </summary>
public interface ILanguageRuntimeAsset
{
	void Refresh();
}
