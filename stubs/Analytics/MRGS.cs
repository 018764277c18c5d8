// Stand-in for the MRGS SDK (MRGS): the component that hands out the store billing; here the billing stand-in.
using Billing;
using UnityEngine;

public class MRGS : MonoBehaviour
{
    private IBilling _billing;

    public IBilling Billing
    {
        get
        {
            if (_billing == null)
            {
                _billing = new BillingStandIn();
            }
            return _billing;
        }
    }
}
