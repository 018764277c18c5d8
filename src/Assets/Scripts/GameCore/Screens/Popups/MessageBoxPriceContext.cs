/*
 * Extends the message box context with a bindable price and money type, both plain ints held in
 * UiData properties like the base text. MessageBoxPriceScreen.SetPrice writes both, and the money
 * type is passed through as an int code without being interpreted here.
 */
using UnityEngine;
using PestelLib.SharedLogic.Defs;

namespace Fencing
{
	public class MessageBoxPriceContext : MessageBoxContext
	{
		private readonly UiData.Property<int> _privateMoneyTypeProperty = new UiData.Property<int>();
		private readonly UiData.Property<int> _privatePriceProperty = new UiData.Property<int>();	
		public UiData.Property<int> MoneyTypeProperty
		{
			get
			{
				return _privateMoneyTypeProperty;
			}
		}
		public UiData.Property<int> PriceProperty
		{
			get
			{
				return _privatePriceProperty;
			}
		}
		public int MoneyType
		{
			get
			{
				return MoneyTypeProperty.GetValue();
			}
			set
			{
				MoneyTypeProperty.SetValue(value);
			}
		}
		public int Price
		{
			get
			{
				return PriceProperty.GetValue();
			}
			set
			{
				PriceProperty.SetValue(value);
			}
		}

		public MessageBoxPriceContext(object model) : base(model)
		{
		}
	}
}
