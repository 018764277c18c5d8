using Fencing;
using UiData;

namespace Fencing
{
	public class LanguagePickerContext : Context, IModelReference
	{
		public LanguagePickerContext(object model)
		{
			this.Model = model;
		}

		public object Model { get; private set; }

		private readonly Collection<LanguageContext> _privateLanguages = new Collection<LanguageContext>(false);

		public Collection<LanguageContext> Languages
		{
			get { return this._privateLanguages; }
		}
	}
}
