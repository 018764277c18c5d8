/*
 * Keeps a world-aligned element pinned to one slot of whichever city the shared CityGrid currently
 * shows. SafeStart injects dependencies, subscribes to city changes and applies the current city
 * at once; OnEnable reapplies it, and OnDestroy unsubscribes.
 */
using UnityEngine;
using PestelLib.UI;
using UnityDI;

namespace Fencing
{
	public class AlignToCity: AlignToWorldObject 
	{
        [SerializeField] int _index;
        [Dependency] CityGrid _cityGrid;

		protected override void SafeStart()
		{
			base.SafeStart();

            ContainerHolder.Container.BuildUp(this);
            _cityGrid.OnChangeCity += OnChangeCity;
            OnChangeCity(_cityGrid.CurrentCity);
		}

		void OnDestroy()
		{
			// _cityGrid stays null until SafeStart builds up this component, so this check covers
			// objects destroyed before SafeStart ran.
			if(_cityGrid != null)
			{
				_cityGrid.OnChangeCity -= OnChangeCity;
			}
		}

		void OnEnable()
		{
			if(_cityGrid != null)
			{
				OnChangeCity(_cityGrid.CurrentCity);
			}
		}

		void OnChangeCity(Transform transform)
		{
			if(transform == null)
			{
				return;
			}

			var cityGridSlots = transform.GetComponent<CityGridSlots>();
			if(cityGridSlots != null)
			{
				// The index wraps over the slot count, so with 3 slots an _index of 5 picks slot
				// 2.
				Target = cityGridSlots.Slots[_index%cityGridSlots.Slots.Count];
			}
			else
			{
				Target = null;
			}
		}

        protected override Camera Camera
        {
            get
            {
                return _cityGrid.CamAnim.GetComponent<Camera>();
            }
        }
    }
}
