/*
 * A message box that also shows a price. It creates a MessageBoxPriceContext as its view model,
 * and SetPrice writes the amount and money type into that context.
 */
using PestelLib.SharedLogic.Defs;

using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using PestelLib.Localization;
using PestelLib.UI;
using PestelLib.SharedLogic;

namespace Fencing
{
	public class MessageBoxPriceScreen : MessageBoxScreen
	{
		protected override void CreateContext()
		{	
			viewModel = new MessageBoxPriceContext(this);
		}

		public void SetPrice(int price, int moneyType)
		{
			// The cast holds because CreateContext always creates a MessageBoxPriceContext.
			var vm = (MessageBoxPriceContext)viewModel;
			vm.MoneyType = moneyType;
			vm.Price = price;
		}
	}
}
