/*
 * Forwards a tapped action index to the base class's slot selection.
 */
namespace Fencing
{
	public class BattleInputTapSlideScreen : BattleInputBaseScreen
	{
		public void ClickAction(int actionIndex)
		{
			SelectAction(actionIndex);
		}
	}
}
