/// <summary>
/// Three location awareness levels: truncated, disabled or normal.
/// </summary>
public enum MoPubLocationAwareness
{
    TRUNCATED,
    DISABLED,
    NORMAL
}
