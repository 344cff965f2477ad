// The states of a strike sprite (PackedSprite.SetState): the HUD's strikes start unmarked, a break marks
// one (BAG_GoalDontBreakGrocery) and a won strike collapses it back; the results screen shows them marked.
public enum StrikeState
{
	/// <summary>
	/// SetState receives these values cast to int, so each value must match a state index on the
	/// strike sprite.
	/// </summary>
	Collapsed_Strike = 0,
	Employee_Mistake = 1
}
