/// <summary>
/// Tutorial steps; Target is the only one declared here.
/// </summary>
public enum ETutorialStep
{
    Target,
}
