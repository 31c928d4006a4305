/// <summary>
/// The enums the scripts share.
/// </summary>
public static class EnumHandler
{
    public enum GloveState
    {
        NoGlove,
        HasGlove,
        IsFlying
    }

    /// <summary>
    /// In EmojiType's slot order.
    /// </summary>
    public enum BotEmojis
    {
        Happy,
        Crying,
        Smirk,
        Angry
    }
}
