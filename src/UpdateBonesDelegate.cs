/// <summary>
/// Callback type for ISkeletonAnimation's events, receiving a SkeletonRenderer argument.
/// </summary>
public delegate void UpdateBonesDelegate (SkeletonRenderer skeletonRenderer);
