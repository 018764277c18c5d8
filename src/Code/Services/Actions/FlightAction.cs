/*
 * Queue step that waits for the city map: it listens for the map's hidden event and asks CityGrid
 * to update the map. If TryUpdateMap reports no update, the step finishes at once. Finishing
 * always unsubscribes before the queue advances.
 */
using UnityDI;

namespace Fencing.ActionService
{
    public class FlightAction : ActionBase
    {
        [Dependency] readonly CityGrid _cityGrid;

        public FlightAction()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        public override void Process()
        {
            _cityGrid.Map.EventMapHidden += OnMapHidden;
            var updated = _cityGrid.TryUpdateMap();
            if (!updated)
            {
                OnMapHidden();
            }
        }

        void OnMapHidden()
        {
            Dispose();
            ActionQueueService.ProcessNextAction();
        }
        
        public override void Dispose()
        {
            _cityGrid.Map.EventMapHidden -= OnMapHidden;
        }
    }
}
