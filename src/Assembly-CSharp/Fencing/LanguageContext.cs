using Fencing;
using UiData;

namespace Fencing
{
	public class LanguageContext : Context
	{
		private readonly Property<string> _privateIdProperty = new Property<string>(false);

		public Property<string> IdProperty
		{
			get { return this._privateIdProperty; }
		}

		public string Id
		{
			get { return this.IdProperty.GetValue(); }
			set { this.IdProperty.SetValue(value); }
		}

		private readonly Property<string> _privateLocaleProperty = new Property<string>(false);

		public Property<string> LocaleProperty
		{
			get { return this._privateLocaleProperty; }
		}

		public string Locale
		{
			get { return this.LocaleProperty.GetValue(); }
			set { this.LocaleProperty.SetValue(value); }
		}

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
