// Stand-in for the native plug-in's ad kinds: the kind of ad being shown or removed.
public enum AdType
{
    playAds,
    Reward
}
