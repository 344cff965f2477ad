// The namespace that BAG_GoalDestroyGroceries and BAG_GoalItemsBagged import; it holds nothing they use.
namespace General
{
}
