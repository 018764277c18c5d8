/*
 * View model that exposes a collection of CountryContext entries for binding, with the owning
 * object as its Model.
 */
using UiData;

namespace Fencing
{
    public class ChangeCountryContext : Context, IModelReference
    {
        private readonly Collection<CountryContext> _privateCountries = new Collection<CountryContext>(false);
        public ChangeCountryContext(object model)
        {
            Model = model;
        }
        
        public object Model { get; private set; }
        public Collection<CountryContext> Countries { get { return _privateCountries; } }
    }
}
