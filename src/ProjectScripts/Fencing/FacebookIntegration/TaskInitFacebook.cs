// Start-up step: sets up the Facebook SDK and goes on once it is ready.
using Facebook.Unity;
using PestelLib.TaskQueueLib;

namespace FacebookIntegration
{
    public class TaskInitFacebook : Task
    {
        public override void Run()
        {
            if (FB.IsInitialized)
            {
                OnComplete(this);
                return;
            }
            FB.Init(() => OnComplete(this));
        }
    }
}
