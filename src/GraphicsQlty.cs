/// <summary>
/// Graphics quality stored under "GraphicsQlty" by the menu and applied by Options.
/// </summary>
public enum GraphicsQlty
{
	Low,
	Normal,
	High
}
