/// <summary>
/// Animation status for DrawableItemScript.setAniStatus, the same numbers as its int form.
/// show is the end animation that shows the item going away (5): BoxScript plays it when the item
/// has one and leaves the removal to it.
/// </summary>
public enum e_AniStatus
{
	show = 5,
}
