/*
 * An empty MonoBehaviour that defines no fields or behavior.
 */
using UI.Navigation;
using UnityEngine;

namespace UI
{
    public class AccountPanelController : MonoBehaviour
    {
        
    }
}
