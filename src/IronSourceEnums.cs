/// <summary>
/// Two enums numbered from one: banner sizes, with tablet size marked obsolete, and top or bottom
/// positions.
/// </summary>
public enum IronSourceBannerSize
{
	BANNER = 1, 
	LARGE_BANNER = 2, 
	RECTANGLE_BANNER = 3, 
	[System.Obsolete]
	TABLET_BANNER = 4, 
	SMART_BANNER = 5
}

public enum IronSourceBannerPosition
{
    TOP	= 1,
    BOTTOM = 2
}
