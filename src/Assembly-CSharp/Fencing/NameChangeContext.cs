using Fencing;
using UiData;

namespace Fencing
{
	public class NameChangeContext : Context, IModelReference
	{
		public NameChangeContext(object model)
		{
			this.Model = model;
		}

		public object Model { get; private set; }

		private readonly Property<string> _privateNameProperty = new Property<string>(false);

		public Property<string> NameProperty
		{
			get { return this._privateNameProperty; }
		}

		public string Name
		{
			get { return this.NameProperty.GetValue(); }
			set { this.NameProperty.SetValue(value); }
		}
	}
}
